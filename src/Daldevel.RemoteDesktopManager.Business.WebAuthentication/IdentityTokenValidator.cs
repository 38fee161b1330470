/*
 * Validates an OpenID Connect identity token and, on success, wraps the resulting principal and
 * the header algorithm in an instance. ValidateIdentityToken parses the JWT and rejects header
 * algorithms outside a fixed set. It then has ValidateToken build RSA signing keys from the
 * endpoints' key set and run the handler's issuer, audience, lifetime and signature checks, and
 * finally requires a list of claims. Every failure, thrown or returned, ends as null rather than
 * an exception.
 */
using System;
using IdentityModel;
using IdentityModel.Client;
using System.Collections.Generic;
using System.Linq;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using Microsoft.IdentityModel.Tokens;
using System.Security.Cryptography;

namespace Daldevel.RemoteDesktopManager.Business.WebAuthentication
{
    internal class IdentityTokenValidator
    {
        private readonly ClaimsPrincipal _user;

        private readonly string _algorithm;

        private static ICollection<string> _validSignatureAlgorithms = new HashSet<string>
        {
            "RS256",
            "ES256",
            "PS256"
        };

        private IdentityTokenValidator(ClaimsPrincipal user, string algorithm)
        {
            _algorithm = algorithm;
            _user = user;
        }

        public string Algorithm => _algorithm;

        public ClaimsPrincipal User => _user;

        private static ICollection<string> ValidSignatureAlgorithms
        {
            get { return _validSignatureAlgorithms; }
            set { _validSignatureAlgorithms = value; }
        }

        public static IdentityTokenValidator ValidateIdentityToken(string token, string clientId, Endpoints endpoints)
        {
            // read & validate id_token
            var tokenHandler = new JwtSecurityTokenHandler();
            // Without clearing the map, short claim names such as "sub" would be renamed to long
            // claim-type URIs, and the required-claim check and GetClaimValue lookups would miss
            // them.
            tokenHandler.InboundClaimTypeMap.Clear();

            // Audience and lifetime checks stay on by library default; the five-minute skew lets a
            // token whose exp passed four minutes ago still pass.
            var tokenValidationParametersNetCore = new TokenValidationParameters
            {
                ValidIssuer = endpoints.Issuer,
                ValidAudience = clientId,
                ValidateIssuer = true,
                NameClaimType = "name",
                RoleClaimType = "role",
                ClockSkew = TimeSpan.FromMinutes(5)
            };

            JwtSecurityToken idt;
            try
            {
                // Only parses the header and payload, so the algorithm can be checked before any
                // signature work; malformed input gives null.
                idt = tokenHandler.ReadJwtToken(token);
            }
            catch (Exception)
            {
                return null;
            }

            var idtAlg = idt.Header.Alg;
            // rejects the 'none' algorithm
            if (string.Equals(idtAlg, "none"))
            {
                return null;
            }

            // A header alg of HS256, for example, is not in the set and gives null.
            if (!ValidSignatureAlgorithms.Contains(idtAlg))
            {
                return null;
            }

            ClaimsPrincipal user;
            try
            {
                user = ValidateToken(token, tokenHandler, tokenValidationParametersNetCore, endpoints.KeySet);
            }
            catch (Exception)
            {
                return null;
            }

            // Gets the first missing claim's message, or null when all are present.
            var error = TryValidateRequiredClaims(user);
            if (string.IsNullOrWhiteSpace(error))
            {
                return new IdentityTokenValidator(user, idtAlg);
            }
            return null;
        }

        public string GetClaimValue(string name)
        {
            // Returns null when there is no such claim; with duplicates the first wins.
            return User?.Claims?.FirstOrDefault(claim => claim.Type == name)?.Value;
        }

        private static string TryValidateRequiredClaims(ClaimsPrincipal user)
        {
            var requiredClaims = new List<string>()
            {
                "sub",
                "exp",
                "aud",
                "iss",
                "nbf",
            };

            // A token lacking only nbf stops here with "Missing claim 'nbf'".
            foreach (var type in requiredClaims)
            {
                if (user.FindFirst(type) == null)
                {
                    return string.Format("Missing claim '{0}'", type);
                }
            }

            return null;
        }

        private static ClaimsPrincipal ValidateToken(string jwt, JwtSecurityTokenHandler jwtValidator, TokenValidationParameters parameters, JsonWebKeySet keyset)
        {
            if (parameters.RequireSignedTokens)
            {
                var keys = new List<SecurityKey>();
                foreach (var webKey in keyset.Keys)
                {
                    // Only entries carrying both an RSA exponent and modulus, with use "sig" or no
                    // use, become keys; others are skipped.
                    if (!string.IsNullOrWhiteSpace(webKey.E)
                        && !string.IsNullOrWhiteSpace(webKey.N)
                        && (webKey.Use == "sig" || webKey.Use == null))
                    {
                        var exponent = Base64Url.Decode(webKey.E);
                        var modulus = Base64Url.Decode(webKey.N);

                        var key = new RsaSecurityKey(new RSAParameters
                        {
                            Exponent = exponent,
                            Modulus = modulus
                        })
                        {
                            // Keeping the kid lets the handler match the token header's key id to
                            // this key.
                            KeyId = webKey.Kid
                        };

                        keys.Add(key);
                    }
                }

                parameters.IssuerSigningKeys = keys;
            }
            return jwtValidator.ValidateToken(jwt, parameters, out SecurityToken token);
        }
    }
}

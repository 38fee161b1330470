/*
 * Automates filling and submitting web login forms inside a WebKit WebView, and performs simple
 * HTTP downloads and uploads through the configured proxy. FillAutoLogin is the form entry point.
 * It writes the username, password, domain and custom values through SetElementValue, then may
 * submit through ClickElement. Both look up a control by its ID attribute, then NAME, then BUTTON.
 * When a form id is given, IsFormLoaded limits matches to elements inside a form or frameset with
 * that id or name. ResolveCustomAutoFillSettings prompts the user for flagged custom items and
 * writes the answers back onto the connection's item array.
 */
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using WebKit;

namespace Daldevel.RemoteDesktopManager.Business
{
	public static class WebBrowserManager
	{
		private const int MAX_NETSTATE_DEPTH = 21;
		private const int MAX_CLICK_DEPTH = 2;

		private static readonly List<string> PersonalInformationControlIds = new List<string>{"firstname", "lastname", "address", "city", "state", "province", "country", "phone", "email" };

		static WebBrowserManager( )
		{}

		/// <summary>
		/// The "PREVIOUS" keyword first tries to submit through the first submit input or submit
		/// button in the form. If that finds nothing, the keyword is treated as an ordinary
		/// identifier and goes on to the ID, NAME and BUTTON lookups. Only the first successful
		/// click counts. controlId must not be null, since it is upper-cased.
		/// </summary>
		public static bool ClickElement(WebView webView, string controlId, string formId)
		{
            var mainFrame = webView.MainFrame;

            if (mainFrame == null)
            {
                return false;
            }

            if (controlId.ToUpper() == "PREVIOUS")
			{
				if (SendEnterKeyDom(mainFrame, formId))
				{
					return true;
				}
			}

			if (ClickElement("ID", webView, controlId, formId))
			{
				return true;
			}
			if (ClickElement("NAME", webView, controlId, formId))
			{
				return true;
			}
			if (ClickElement("BUTTON", webView, controlId, formId))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Clicks the first element whose attribute equals controlId (ignoring case) and that
		/// passes the form check. Getattribute falls back to "text" for inputs that lack the
		/// attribute, so a controlId of "text" with tag "ID" also matches any input that has no id.
		/// </summary>
		private static bool ClickElement(string tag, WebView webView, string controlId, string formId)
		{
			WebFrame mainFrame = webView.MainFrame;

			if (mainFrame != null)
			{
				var htmlElements = mainFrame.GetAllElements<DomHtmlElement>().Where(cb => string.Compare(cb.Getattribute(tag), controlId, StringComparison.InvariantCultureIgnoreCase) == 0).ToList();
				foreach (var el in htmlElements)
				{
					if (IsFormLoaded(el, formId))
					{
						el.Click(webView);
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Walks up from the element itself through ParentNode. It stops with null as soon as a
		/// parent is not a DomElement, for example at the document node.
		/// </summary>
		static DomHtmlFormElement GetParentDomHtmlFormElement(DomElement element)
		{
			DomHtmlFormElement parentObject = null;
			while (element != null)
			{
				parentObject = element as DomHtmlFormElement;
				if (parentObject != null)
					return parentObject;
				element = element.ParentNode as DomElement;
			}

			return null;
		}

		/// <summary>
		/// Drops one leading quote and keeps the part before the first semicolon, so "'abc;def"
		/// becomes "abc". A trailing quote is kept, and a null or empty input is returned
		/// unchanged.
		/// </summary>
		public static string ExtractUrl(string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				return url;
			}
			if (url.StartsWith("'") || url.StartsWith("\""))
			{
				url = url.Substring(1);
			}
			if (url.Contains(";"))
			{
				return url.Split(new[] { ';' }).FirstOrDefault();
			}
			else
			{
				return url;
			}
		}

		/// <summary>
		/// The return value reports only whether the username or password was written. Submission
		/// needs all of these: a submit control is configured; the username was filled or
		/// SubmitWithoutUserName is set; the password was filled or no password control is
		/// configured; the form was not already submitted; and AutoSubmit is on.
		/// </summary>
		public static bool FillAutoLogin(WebView webBrowser, IWebConnection connection, bool alreadySubmited, out bool submited)
		{
			var mainFrame = webBrowser.MainFrame;
			var web = connection;
			submited = false;

			if (mainFrame == null || web == null)
			{
				return false;
			}

			bool usernameFilled = false;
			bool passwordFilled = false;

			if (!string.IsNullOrEmpty(web.UserNameControlId))
			{
				usernameFilled = SetElementValue(mainFrame, web.UserNameControlId, web.WebBrowserUserName, web.FormId, "text");
				if (!usernameFilled)
				{
					// Candidates must still have the local name "input", so this retry and the
					// next one only match inputs whose TYPE attribute literally reads TEXTAREA or
					// INPUT.
					usernameFilled = SetElementValue(mainFrame, web.UserNameControlId, web.WebBrowserUserName, web.FormId, "TEXTAREA");
				}

                if (!usernameFilled)
                {
                    usernameFilled = SetElementValue(mainFrame, web.UserNameControlId, web.WebBrowserUserName, web.FormId, "INPUT");
                }
            }

			if (!string.IsNullOrEmpty(web.PasswordControlId))
			{
				passwordFilled = SetElementValue(mainFrame, web.PasswordControlId, web.WebBrowserPassword, web.FormId, "password");
            }

            // The domain is tried as a text input and then as a password input. Neither result
            // affects the return value or the submit decision.
            if (!string.IsNullOrEmpty(web.DomainControlId))
			{
				if (!SetElementValue(mainFrame, web.DomainControlId, web.WebBrowserDomain, web.FormId, "text"))
				{
					bool passwordDomainFilled = SetElementValue(mainFrame, web.DomainControlId, web.WebBrowserDomain, web.FormId, "password");
				}
			}

			// Each custom item uses its own form id and input type. Its result is ignored, so a
			// missing custom field never blocks login.
			if (web.CustomAutoFillHtmlItems != null)
			{
				foreach (WebCustomAutoFillHtmlItem item in web.CustomAutoFillHtmlItems)
				{
					if (!string.IsNullOrEmpty(item.HtmlControlID))
					{
						bool itemFilled = SetElementValue(mainFrame, item.HtmlControlID, item.GetResolvedValue(), item.FormID, item.InputType);
					}
				}
			}
			
			bool filled = usernameFilled || passwordFilled;


			if (!string.IsNullOrEmpty(web.SubmitControlId))
			{
				if (usernameFilled || web.SubmitWithoutUserName)
				{
					if (passwordFilled || string.IsNullOrEmpty(web.PasswordControlId))
					{
						if (!alreadySubmited)
						{
							if (connection.AutoSubmit)
							{
								// With "PREVIOUS" the method returns before clicking, so submited
								// stays false, even though ClickElement itself supports this
								// keyword.
								if (web.SubmitControlId.ToUpper() == "PREVIOUS")
								{
									return filled;
								}

								if (ClickElement(webBrowser, web.SubmitControlId, web.FormId))
								{
									submited = true;
								}
								
							}
						}
					}
				}
			}

			return filled;
		}

		/// <summary>
		/// Matches input elements by ID attribute, then by Name, ignoring case. Unlike
		/// SetElementValue, it does not restrict the match to any form.
		/// </summary>
		public static bool HtmlInputExists(string controlId, WebFrame mainFrame)
		{
			if (mainFrame == null)
			{
				return false;
			}

			if (mainFrame.GetAllElements<DomHtmlInputElement>().Where(cb => string.Compare(cb.Getattribute("ID"), controlId, StringComparison.InvariantCultureIgnoreCase) == 0).ToList().Count > 0)
			{
				return true;
			}

			if (mainFrame.GetAllElements<DomHtmlInputElement>().Where(cb => string.Compare(cb.Name, controlId, StringComparison.InvariantCultureIgnoreCase) == 0).ToList().Count > 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Connection.Web.CustomAutoFillHtmlItems is enumerated without a null check. Items flagged
		/// Prompt are shown in one dialog. If the dialog returns null, or no item is flagged, the
		/// connection is left untouched.
		/// </summary>
		public static void ResolveCustomAutoFillSettings(Connection connection)
		{
			if (connection == null)
			{
				return;
			}

			List<WebCustomAutoFillHtmlItem> allItems = new List<WebCustomAutoFillHtmlItem>();
			List<WebCustomAutoFillHtmlItem> promptItems = new List<WebCustomAutoFillHtmlItem>();
			foreach (WebCustomAutoFillHtmlItem item in connection.Web.CustomAutoFillHtmlItems)
			{
				allItems.Add(item);

				if (item.Prompt)
				{
					promptItems.Add(item);
				}
			}

			if (promptItems.Count > 0)
			{
				WebCustomAutoFillHtmlItem[] results = UIService.ShowWebCustomAutoFillPrompt(promptItems.ToArray());

				if (results == null)
				{
					return;
				}

				foreach (WebCustomAutoFillHtmlItem all in allItems)
				{
					// Results are matched to items by Name. With duplicate names, the first result
					// supplies the value for every item of that name, and both Value and
					// SecureValue are copied.
					WebCustomAutoFillHtmlItem result = results.FirstOrDefault(cb => cb.Name == all.Name);
					if (result != null)
					{
						all.Value = result.Value;
						all.SecureValue = result.SecureValue;
					}
				}

				connection.Web.CustomAutoFillHtmlItems = allItems.ToArray();
			}
		}

		/// <summary>
		/// A null or empty value returns false without touching the page, so a blank setting never
		/// clears a field. Environment variables are expanded first, so "%USERNAME%" becomes the
		/// current user name. Any exception is logged at debug level and reported as false.
		/// </summary>
		public static bool SetElementValue(WebFrame mainFrame, string controlId, string value, string formId, string inputType)
		{
			try
			{
				if (mainFrame == null || string.IsNullOrEmpty(value))
				{
					return false;
				}

				value = Environment.ExpandEnvironmentVariables(value);

				// "PREV" fills the first password input in the form. If there is none, the keyword
				// falls through to the normal lookups.
				if (controlId.ToUpper() == "PREV")
				{
					if (SetElementValuePassword(mainFrame, value, formId))
					{
						return true;
					}
				}

				// "SUBMIT" fills the input that immediately precedes the first in-form password
				// input.
				if (controlId.ToUpper() == "SUBMIT")
				{
					if (SetElementValueHidden(mainFrame, value, formId))
					{
						return true;
					}
				}

				if (SetElementValue("ID", mainFrame, controlId, value, formId, inputType))
				{
					return true;
				}

				if (SetElementValue("NAME", mainFrame, controlId, value, formId, inputType))
				{
					return true;
				}

				if (SetElementValue("BUTTON", mainFrame, controlId, value, formId, inputType))
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				LogService.LogDebug(ex);
			}

			return false;
		}

		/// <summary>
		/// A candidate must match on three things, all ignoring case: the chosen attribute equals
		/// controlId, the local name is input, and TYPE equals inputType. Inputs without a TYPE
		/// count as "text". Only the first in-form match is written.
		/// </summary>
		private static bool SetElementValue(string tag, WebFrame mainFrame, string controlId, string value, string formId, string inputType)
		{
			if (mainFrame == null)
			{
				return false;
			}

			foreach (var downloadedItem in mainFrame.GetAllElements<DomElement>().Where(cb => string.Compare(cb.Getattribute(tag), controlId, StringComparison.InvariantCultureIgnoreCase) == 0
				&& string.Compare(cb.LocalName, "input", StringComparison.InvariantCultureIgnoreCase) == 0
				&& string.Compare(cb.Getattribute("TYPE"), inputType, StringComparison.InvariantCultureIgnoreCase) == 0))
			{
				if (IsFormLoaded(downloadedItem, formId))
				{
					var downloadedItemInput = downloadedItem as DomHtmlInputElement;
					if (downloadedItemInput != null)
					{
						downloadedItemInput.Value = value;
						// Each write appends " TEXT" to the RDM_PROCESSED marker, so filling the
						// same field twice leaves " TEXT TEXT".
						downloadedItem.SetAttribute("RDM_PROCESSED", (downloadedItem.Getattribute("RDM_PROCESSED") ?? string.Empty) + " TEXT");
					}
					else
					{
						downloadedItem.SetAttribute("VALUE", value);
						downloadedItem.SetAttribute("RDM_PROCESSED", (downloadedItem.Getattribute("RDM_PROCESSED") ?? string.Empty) + " TEXT");
					}

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Casts every input element to DomHtmlInputElement. The password test is case-sensitive,
		/// so TYPE="Password" is skipped.
		/// </summary>
		private static bool SetElementValuePassword(WebFrame mainFrame, string value, string formId)
		{
			if (mainFrame == null)
			{
				return false;
			}

			foreach (var downloadedItem in mainFrame.GetAllElements<DomElement>().Where(cb => cb.LocalName == "input"))
			{
				var downloadedItemInput = (DomHtmlInputElement)downloadedItem;
				if (downloadedItemInput.Getattribute("TYPE") == "password" && IsFormLoaded(downloadedItemInput, formId))
				{
					downloadedItemInput.Value = value;
					return true;
				}
			}

			return false;
		}
	
		/// <summary>
		/// The first submit input in the form is clicked. Failing that, the form enclosing the
		/// first submit button is submitted directly. Both TYPE checks are case-sensitive.
		/// </summary>
		private static bool SendEnterKeyDom(WebFrame mainFrame, string formId)
		{
			if (mainFrame == null)
			{
				return false;
			}

			var downloadedItems = mainFrame.GetAllElements<DomElement>().Where(cb => cb.LocalName == "input").ToList();
			foreach (var downloadedItem in downloadedItems)
			{
				if (downloadedItem.Getattribute("TYPE") == "submit")
				{
					if (IsFormLoaded(downloadedItem, formId))
					{
						((DomHtmlInputElement)downloadedItem).Click();
						return true;
					}
				}
			}

			downloadedItems = mainFrame.GetAllElements<DomElement>().Where(cb => cb.LocalName == "button").ToList();
			foreach (var downloadedItem in downloadedItems)
			{
				if (downloadedItem.Getattribute("TYPE") == "submit")
				{
					if (IsFormLoaded(downloadedItem, formId))
					{
						DomHtmlFormElement downloadedFormItem = GetParentDomHtmlFormElement(downloadedItem);
						if (downloadedFormItem != null)
						{
							downloadedFormItem.Submit();
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Starting at index 1 guarantees that a preceding element exists. With inputs [user,
		/// pass], user receives the value. A password input at index 0 is never considered.
		/// </summary>
		private static bool SetElementValueHidden(WebFrame mainFrame, string value, string formId)
		{
			if (mainFrame == null)
			{
				return false;
			}

			var downloadedItems = mainFrame.GetAllElements<DomElement>().Where(cb => cb.LocalName == "input").ToList();
			int i = 1;
			while (i < downloadedItems.Count)
			{
				var downloadedItem = (DomHtmlInputElement)downloadedItems[i];
				if (downloadedItem.Getattribute("TYPE") == "password")
				{
					if (IsFormLoaded(downloadedItem, formId))
					{
						((DomHtmlInputElement)downloadedItems[i - 1]).Value = value;
						return true;
					}
				}
				i++;
			}

			return false;
		}

		/// <summary>
		/// Returns the attribute if it is non-empty. Otherwise it returns "text" for input
		/// elements, whatever attribute was asked for, and an empty string for all other elements.
		/// </summary>
		private static string Getattribute(this DomElement element, string attribute)
		{
			string value = element.GetAttribute(attribute);
			if (!string.IsNullOrEmpty(value))
			{
				return value;
			}

			switch (element.LocalName.ToLower())
			{
				case "input":
					return "text";

				default:
					return string.Empty;
			}
		}

		#region DownloadFonctions
		/// <summary>
		/// Sends a HEAD request and returns Content-Length. It returns 0 for an empty URL or a
		/// missing or unparseable header, which includes sizes above int.MaxValue. It returns -1
		/// after logging any exception.
		/// </summary>
		public static int GetWebFileSize(string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				return 0;
			}

			try
			{
				var rqst = System.Net.WebRequest.Create(url);
				ProxyManager.ApplyProxy(rqst);

				rqst.Method = "HEAD";
				using (var response = rqst.GetResponse())
				{
					int contLength;
					return int.TryParse(response.Headers.Get("Content-Length"), out contLength) == true ? contLength : 0;
				}
			}
			catch (Exception ex)
			{
				LogManager.LogSilentError(ex);
				return -1;
			}
		}

		/// <summary>
		/// Returns null for an empty URL or when no response could be obtained. For 304, 404 and
		/// 403 only StatusCode is set. Any other status, including other errors that come back as a
		/// response, has its whole body buffered into ByteArray along with LastModified.
		/// </summary>
		public static ModifiedSinceResponse ReadBytesFromWebIfModifiedSince(string url, DateTime lastModifiedUtc)
		{
			if (string.IsNullOrEmpty(url))
			{
				return null;
			}

			LogManager.LogDebug("Attempting to Load Via Url -> " + url, DebugLevel.Low);

			ModifiedSinceResponse response = new ModifiedSinceResponse();

			HttpWebResponse webResponse = GetWebResponseIfModifiedSince(url, lastModifiedUtc);
			if (webResponse == null)
			{
				return null;
			}

			response.StatusCode = webResponse.StatusCode;
			if ((int)webResponse.StatusCode == 304 || (int)webResponse.StatusCode == 404 || (int)webResponse.StatusCode == 403)
			{
				//status code 304 = not modified since request was made
				//status code 404 = not found
				//status code 403 = unautorized
				webResponse.Close();
				return response;
			}

			response.LastModified = webResponse.LastModified;
			using (var webStream = webResponse.GetResponseStream())
			using (MemoryStream mStream = new MemoryStream())
			{
				StreamUtils.Copy(webStream, mStream);

				response.ByteArray = mStream.ToArray();
			}

			return response;
		}
		
		/// <summary>
		/// Reads the whole body as a string, with StreamReader detecting the encoding. Request
		/// failures are not caught and reach the caller. KeepAlive is off, so the connection is not
		/// reused.
		/// </summary>
		public static string ReadFileContentFromWeb(string filenameUrl)
		{
			if (string.IsNullOrEmpty(filenameUrl))
			{
				return null;
			}

			var rqst = (HttpWebRequest)System.Net.WebRequest.Create(new Uri(filenameUrl));
			rqst.KeepAlive = false;
			ProxyManager.ApplyProxy(rqst);

			using (var resp = (HttpWebResponse)rqst.GetResponse())
			{
				using (var stream = resp.GetResponseStream())
				{
					if (stream != null)
					{
						using (StreamReader sr = new StreamReader(stream))
						{
							return sr.ReadToEnd();
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Copies the body into a MemoryStream rewound to position 0, so it stays readable after
		/// the response is disposed. The caller owns the returned stream.
		/// </summary>
		public static Stream ReadFileStreamFromWeb(string filenameUrl)
		{
			if (string.IsNullOrEmpty(filenameUrl))
			{
				return null;
			}

			var rqst = (HttpWebRequest)System.Net.WebRequest.Create(new Uri(filenameUrl));
			rqst.KeepAlive = false;
			ProxyManager.ApplyProxy(rqst);

			using (var response = (HttpWebResponse)rqst.GetResponse())
			{
				using (var stream = response.GetResponseStream())
				{
					if (stream != null)
					{
						var memStream = new MemoryStream();

						StreamUtils.Copy(stream, memStream);

						memStream.Position = 0;

						return memStream;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Uploads content as UTF-8 with PUT. ContentLength is set before the request stream opens.
		/// The caller must dispose the returned response, and failures propagate.
		/// </summary>
		public static HttpWebResponse SaveFileStreamToWeb(string url, string content)
		{
			var rqst = (HttpWebRequest)System.Net.WebRequest.Create(new Uri(url));
			ProxyManager.ApplyProxy(rqst);

			byte[] myBytes = Encoding.UTF8.GetBytes(content);
			rqst.Method = "PUT";

			rqst.ContentLength = myBytes.Length;
			rqst.Headers.Add("Cache-Control", "no-cache");

			using (var stream = rqst.GetRequestStream())
			{
				stream.Write(myBytes, 0, myBytes.Length);
			}

			return (HttpWebResponse)rqst.GetResponse();
		}

		/// <summary>
		/// DateTime.MinValue means no If-Modified-Since header, which gives an unconditional GET.
		/// </summary>
		private static HttpWebResponse GetWebResponseIfModifiedSince(string url, DateTime lastModifiedUtc)
		{
			if (string.IsNullOrEmpty(url))
			{
				return null;
			}

			try
			{
				LogManager.LogDebug("Attempting to Load Via Url -> " + url, DebugLevel.Low);

				var rqst = (HttpWebRequest)System.Net.WebRequest.Create(new Uri(url));
				if (lastModifiedUtc != DateTime.MinValue)
				{
					rqst.IfModifiedSince = lastModifiedUtc;
				}

				ProxyManager.ApplyProxy(rqst);

				return (HttpWebResponse)rqst.GetResponse();
			}
			catch (WebException ex)
			{
				if (ex.Status != WebExceptionStatus.ProtocolError)
				{
					throw;
				}

				return (HttpWebResponse)ex.Response;
			}
			catch (Exception ex)
			{
				LogManager.LogSilentError(ex);
				return null;
			}
		}

		/// <summary>
		/// An empty formId accepts every element.
		/// </summary>
		private static bool IsFormLoaded(DomElement domCurrentItem, string formId)
		{
			if (string.IsNullOrEmpty(formId))
			{
				return true;
			}

			if (domCurrentItem != null
				&& string.Compare(domCurrentItem.Getattribute("TAGNAME"), "input", StringComparison.InvariantCultureIgnoreCase) == 0
				&& string.Compare(domCurrentItem.Getattribute("TYPE"), "hidden", StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				return false;
			}

			// The walk starts at the element itself and accepts an ancestor whose ID or NAME
			// equals formId, ignoring case, but only if it is a form or frameset. For example, an
			// input inside a form named "login" passes for formId "LOGIN", while a matching div is
			// passed over.
			while (domCurrentItem != null)
			{
				if (string.Compare(domCurrentItem.Getattribute("ID"), formId, StringComparison.InvariantCultureIgnoreCase) == 0 ||
					string.Compare(domCurrentItem.Getattribute("NAME"), formId, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					if (string.Compare(domCurrentItem.LocalName, "form", StringComparison.InvariantCultureIgnoreCase) == 0 ||
						string.Compare(domCurrentItem.LocalName, "frameset", StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						return true;
					}
				}

				domCurrentItem = domCurrentItem.ParentNode as DomElement;
			}

			return false;
		}
		#endregion
	}
}

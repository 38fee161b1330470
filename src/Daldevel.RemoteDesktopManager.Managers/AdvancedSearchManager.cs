using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class AdvancedSearchManager
	{
		private static List<SearchItemParameters> savedSearches;

		private static string SavedSearchesFileName
		{
			get { return Path.Combine(FileManager.LocalApplicationDirectory, "SavedSearches.xml"); }
		}

		private static List<SearchItemParameters> SavedSearches
		{
			get
			{
				if (savedSearches == null)
				{
					var loaded = File.Exists(SavedSearchesFileName) ? SerializationManager.LoadObjectFromFile<List<SearchItemParameters>>(SavedSearchesFileName, false) : null;
					savedSearches = loaded ?? new List<SearchItemParameters>();
				}

				return savedSearches;
			}
		}

		public static void CreateSearchParameters(SearchItemParameters searchItemParameters, string name, string description)
		{
			if (searchItemParameters == null || string.IsNullOrWhiteSpace(name))
			{
				return;
			}

			searchItemParameters.Name = name.Trim();
			searchItemParameters.Description = description ?? string.Empty;
			SavedSearches.RemoveAll(s => string.Equals(s.Name, searchItemParameters.Name, StringComparison.CurrentCultureIgnoreCase));
			SavedSearches.Add(searchItemParameters);
			Save();
		}

		/// <summary>The saved search takes the new criteria, name and description.</summary>
		public static SearchItemParameters EditSavedSearch(SearchItemParameters searchItemParameters, SearchItemParameters newSearchItemParameters, string name, string description)
		{
			if (newSearchItemParameters == null)
			{
				return searchItemParameters;
			}

			SavedSearches.Remove(searchItemParameters);
			CreateSearchParameters(newSearchItemParameters, string.IsNullOrWhiteSpace(name) ? searchItemParameters?.Name : name, description);
			return newSearchItemParameters;
		}

		public static void ExportSearchParameters(string path, SearchItemParameters[] searchItemParameters)
		{
			SerializationManager.SaveObjectToFile(path, (searchItemParameters ?? new SearchItemParameters[0]).ToList());
		}

		/// <summary>The searches of the file join the saved ones (a search of the same name is replaced).</summary>
		public static void ImportSearchParameters(string path)
		{
			var imported = SerializationManager.LoadObjectFromFile<List<SearchItemParameters>>(path, false);
			if (imported == null)
			{
				return;
			}

			foreach (var search in imported.Where(s => s != null && !string.IsNullOrWhiteSpace(s.Name)))
			{
				SavedSearches.RemoveAll(s => string.Equals(s.Name, search.Name, StringComparison.CurrentCultureIgnoreCase));
				SavedSearches.Add(search);
			}

			Save();
		}

		public static bool IsSearchParametersExists(string name)
		{
			return !string.IsNullOrWhiteSpace(name) && SavedSearches.Any(s => string.Equals(s.Name, name.Trim(), StringComparison.CurrentCultureIgnoreCase));
		}

		/// <summary>The criterion as the search lists it: its kind, named in words ("CreationDate" is "Creation date"), with the values of its popup for an entry type, contact, domain, host, OS, password strength or server role.</summary>
		public static SearchDescriptor GetDescriptor(SearchItemType searchItemType)
		{
			var descriptor = new SearchDescriptor[] { new SearchConnectionTypeDescriptor(), new SearchContactReferenceDescriptor(), new SearchDomainDescriptor(), new SearchHostDescriptor(), new SearchOSDescriptor(), new SearchPasswordStrengthDescriptor(), new SearchServerRoleDescriptor() }.FirstOrDefault(d => d.SearchItemType == searchItemType);
			if (descriptor != null)
			{
				return descriptor;
			}

			var words = Regex.Replace(searchItemType.ToString().Replace("_", " "), "(?<=[a-z])(?=[A-Z])", " ").ToLowerInvariant();
			return new SearchDescriptor(searchItemType, char.ToUpperInvariant(words[0]) + words.Substring(1));
		}

		/// <summary>The loaded entries that match every criterion.</summary>
		public static Connection[] Search(SearchItemParameters parameters)
		{
			if (parameters == null)
			{
				return new Connection[0];
			}

			var criteria = parameters.Data.Where(d => d != null && d.SearchItemType != SearchItemType.None).ToList();
			return ConnectionManager.Connections.Where(c => c != null && criteria.All(d => Matches(c, d))).ToArray();
		}

		private static bool Matches(Connection connection, SearchItemData criterion)
		{
			switch (criterion.SearchItemType)
			{
				case SearchItemType.Name:
					return MatchText(connection.Name, criterion);
				case SearchItemType.Host:
					return MatchText(connection.Host, criterion);
				case SearchItemType.Description:
					return MatchText(connection.Description, criterion);
				case SearchItemType.Domain:
					return MatchText(connection.HostDomain, criterion);
				case SearchItemType.UserName:
					return MatchText(connection.HostUserName, criterion);
				case SearchItemType.Email:
					return MatchText(connection.MetaInformation.Email, criterion);
				case SearchItemType.Id:
					return MatchText(connection.ID.ToString(), criterion);
				case SearchItemType.Tag:
				case SearchItemType.MetaDataTag:
					return MatchText(connection.MetaInformation.Keywords, criterion);
				case SearchItemType.OperatingSystem:
				case SearchItemType.Platform:
					return MatchText(connection.MetaInformation.OS, criterion);
				case SearchItemType.Status:
					return MatchText(connection.Status.ToString(), criterion);
				case SearchItemType.ConnectionType:
				case SearchItemType.ConnectionType_Between:
					return MatchText(connection.ConnectionType.ToString(), criterion);
				case SearchItemType.Creation:
				case SearchItemType.CreationDate:
					return MatchDate(connection.CreationDateTime, criterion);
				case SearchItemType.Update:
				case SearchItemType.ModificationDate:
					return MatchDate(connection.UpdateDateTime, criterion);
				case SearchItemType.PasswordStrength:
					var strength = new PasswordAnalyzeInfo(connection).QualityScore;
					return strength > 0 && strength == Array.IndexOf(new SearchPasswordStrengthDescriptor().GetPasswordStrengthItems(), criterion.Value) + 1;
				case SearchItemType.ServerRole:
					ServerFeatureRole role;
					return Enum.TryParse(criterion.Value, out role) && role != ServerFeatureRole.None && connection.IsOfServerRole(role);
				case SearchItemType.HasCustomFields:
				case SearchItemType.CustomFields:
				case SearchItemType.ContactRef:
					return false; // the entries hold no custom fields and no contact
				default:
					return MatchText(connection.Name, criterion) || MatchText(connection.Host, criterion) || MatchText(connection.Description, criterion);
			}
		}

		private static bool MatchText(string text, SearchItemData criterion)
		{
			text = text ?? string.Empty;
			var value = criterion.Value ?? string.Empty;
			var comparison = criterion.CaseSensitive ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;

			switch (criterion.ExpressionOption)
			{
				case SearchItemText.NotContains:
					return text.IndexOf(value, comparison) < 0;
				case SearchItemText.Equal:
				case SearchItemText.EqualTo:
					return string.Equals(text, value, comparison);
				case SearchItemText.Begin:
					return text.StartsWith(value, comparison);
				case SearchItemText.End:
					return text.EndsWith(value, comparison);
				default:
					return text.IndexOf(value, comparison) >= 0;
			}
		}

		private static bool MatchDate(DateTime? date, SearchItemData criterion)
		{
			if (criterion.DateFilter == DateFilter.None)
			{
				return true;
			}

			if (!date.HasValue)
			{
				return false;
			}

			return (!criterion.BeginDate.HasValue || date.Value >= criterion.BeginDate.Value)
				&& (!criterion.EndDate.HasValue || date.Value <= criterion.EndDate.Value);
		}

		private static void Save()
		{
			try
			{
				SerializationManager.SaveObjectToFile(SavedSearchesFileName, SavedSearches);
			}
			catch (Exception ex)
			{
				LogManager.LogSilentError(ex);
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using WebKit;

namespace Daldevel.RemoteDesktopManager.Business
{
	public static class HtmlDiscoverHelper
	{
		private static readonly string[] UserNameTypes = { "text", "email", "tel", string.Empty };

		/// <summary>
		/// Looks for the login form of the page in <paramref name="frame"/> (and its inner frames). With
		/// <paramref name="updateResult"/>, the batch result of <paramref name="connection"/> says whether one was found.
		/// </summary>
		public static HtmlDiscoverResult Discover(WebFrame frame, Connection connection, BatchActionResult result, bool updateResult)
		{
			var discovered = new HtmlDiscoverResult();

			var inputs = frame.GetAllElements<DomHtmlInputElement>().ToList();
			var passwordIndex = inputs.FindIndex(i => IsType(i, "password"));
			if (passwordIndex >= 0)
			{
				var password = inputs[passwordIndex];
				var form = password.Form;

				var userName = inputs.Take(passwordIndex)
					.Where(i => UserNameTypes.Contains(GetType(i)) && SameForm(i, form))
					.LastOrDefault();

				var submit = inputs.Skip(passwordIndex + 1)
					.FirstOrDefault(i => (IsType(i, "submit") || IsType(i, "image")) && SameForm(i, form));

				discovered.Discovered = true;
				discovered.PasswordControlId = GetControlId(password);
				discovered.UserNameControlId = userName != null ? GetControlId(userName) : string.Empty;
				discovered.SubmitControlId = submit != null ? GetControlId(submit) : FindSubmitButton(frame, form);
				discovered.FormId = form != null ? GetControlId(form) : string.Empty;
			}

			if (updateResult && result != null)
			{
				if (connection != null)
				{
					result.ConnectionId = connection.ID;
				}

				result.Status = discovered.Discovered ? BatchActionResultStatus.Success : BatchActionResultStatus.Failure;
			}

			return discovered;
		}

		private static string FindSubmitButton(WebFrame frame, DomHtmlFormElement form)
		{
			var button = frame.GetAllElements<DomHtmlElement>()
				.Where(e => string.Equals(e.TagName, "BUTTON", StringComparison.OrdinalIgnoreCase))
				.FirstOrDefault(e => !string.Equals(e.GetAttribute("type"), "button", StringComparison.OrdinalIgnoreCase)
					&& !string.Equals(e.GetAttribute("type"), "reset", StringComparison.OrdinalIgnoreCase)
					&& (form == null || IsInside(e, form)));

			return button != null ? GetControlId(button) : string.Empty;
		}

		private static bool IsInside(DomNode node, DomNode container)
		{
			for (var current = node.ParentNode; current != null; current = current.ParentNode)
			{
				if (current == container)
				{
					return true;
				}
			}

			return false;
		}

		private static bool SameForm(DomHtmlInputElement input, DomHtmlFormElement form)
		{
			return form == null || input.Form == null || input.Form == form;
		}

		private static string GetType(DomHtmlInputElement input)
		{
			return (input.Type ?? string.Empty).Trim().ToLowerInvariant();
		}

		private static bool IsType(DomHtmlInputElement input, string type)
		{
			return GetType(input) == type;
		}

		private static string GetControlId(DomHtmlElement element)
		{
			var id = element.GetAttribute("id");
			if (!string.IsNullOrEmpty(id))
			{
				return id;
			}

			if (!string.IsNullOrEmpty(element.IdName))
			{
				return element.IdName;
			}

			return element.GetAttribute("name") ?? string.Empty;
		}
	}
}

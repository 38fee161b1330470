using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public static partial class AppKitExtensions
	{
		#region Outline views

		/// <summary>
		/// Selects the row after the selected one (the first row when none is selected).
		/// </summary>
		public static void SelectNext(this NSOutlineView outlineView, bool byExtendingSelection, bool wrap)
		{
			var count = (long)outlineView.RowCount;
			if (count == 0)
			{
				return;
			}

			var row = (long)outlineView.SelectedRow + 1;
			if (row >= count)
			{
				row = wrap ? 0 : count - 1;
			}

			outlineView.SelectRow((nint)row, byExtendingSelection);
			outlineView.ScrollRowToVisible((nint)row);
		}

		/// <summary>
		/// Selects the row before the selected one (the last row when none is selected).
		/// </summary>
		public static void SelectPrevious(this NSOutlineView outlineView, bool byExtendingSelection, bool wrap)
		{
			var count = (long)outlineView.RowCount;
			if (count == 0)
			{
				return;
			}

			var selected = (long)outlineView.SelectedRow;
			var row = selected < 0 ? count - 1 : selected - 1;
			if (row < 0)
			{
				row = wrap ? count - 1 : 0;
			}

			outlineView.SelectRow((nint)row, byExtendingSelection);
			outlineView.ScrollRowToVisible((nint)row);
		}

		#endregion

		#region Array controllers

		public static void Clear(this NSArrayController controller)
		{
			controller.RemoveObjects(controller.ArrangedObjects());
		}

		public static void AddRange<T>(this NSArrayController controller, IEnumerable<T> items)
			where T : NSObject
		{
			controller.AddObjects((items ?? Enumerable.Empty<T>()).Cast<NSObject>().ToArray());
		}

		#endregion

		#region Views

		/// <summary>
		/// Makes the one of the two views that holds the other fill it (the embedded view follows its container's size).
		/// </summary>
		public static void ResetConstraintsForEmbedding(this NSView view, NSView other)
		{
			if (other == null)
			{
				return;
			}

			var container = other.Superview == view ? view : other;
			var embedded = container == view ? other : view;

			if (embedded.Superview != container)
			{
				container.AddSubview(embedded);
			}

			embedded.TranslatesAutoresizingMaskIntoConstraints = true;
			embedded.Frame = container.Bounds;
			embedded.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
		}

		/// <summary>
		/// Replaces a box title that names a UI string by the string.
		/// </summary>
		public static void InitLocalize(this NSBox box)
		{
			var title = box.Title;
			if (string.IsNullOrEmpty(title))
			{
				return;
			}

			var property = typeof(Daldevel.RemoteDesktopManager.Properties.UIResources).GetProperty(title, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
			if (property != null && property.PropertyType == typeof(string))
			{
				box.Title = (string)property.GetValue(null);
			}
		}

		public static bool IsDarkMode(this NSAppearance appearance)
		{
			return appearance != null && appearance.Name != null && appearance.Name.IndexOf("Dark", StringComparison.OrdinalIgnoreCase) >= 0;
		}

		public static void ScrollToTop(this NSScrollView scrollView)
		{
			var document = scrollView.DocumentView;
			if (document == null)
			{
				return;
			}

			// A flipped document view has its top at zero; otherwise its top is at its height less the visible height.
			var clip = scrollView.ContentView;
			var top = document.IsFlipped ? 0 : Math.Max(0, (double)document.Frame.Height - (double)clip.Bounds.Height);
			clip.Bounds = new CGRect(new CGPoint(0, top), clip.Bounds.Size);
		}

		/// <summary>
		/// Gives the keyboard focus to the field.
		/// </summary>
		public static void Focus(this NSSearchField searchField)
		{
			if (searchField.Window != null)
			{
				searchField.Window.MakeFirstResponder(searchField);
			}
		}

		#endregion

		#region Text

		/// <summary>
		/// The text as an RTF document.
		/// </summary>
		public static string ExportToString(this NSAttributedString text)
		{
			var rtf = new StringBuilder(@"{\rtf1\ansi\deff0 ");
			foreach (var c in text == null ? string.Empty : text.Value)
			{
				switch (c)
				{
					case '\\':
					case '{':
					case '}':
						rtf.Append('\\').Append(c);
						break;
					case '\n':
						rtf.Append(@"\par ");
						break;
					case '\r':
						break;
					default:
						if (c > 127)
						{
							rtf.Append(@"\u").Append((int)(short)c).Append('?');
						}
						else
						{
							rtf.Append(c);
						}

						break;
				}
			}

			return rtf.Append('}').ToString();
		}

		#endregion
	}
}

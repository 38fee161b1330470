using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Core.Graphics;
using CoreGraphics;
using Daldevel;
using Foundation;

namespace Client
{
	[Register("DashboardTabView")]
	public class DashboardTabView : BaseView
	{
		private const double ButtonBarHeight = 32;
		private const double ButtonWidth = 120;

		private readonly List<DashboardTabPage> _pages = new List<DashboardTabPage>();
		private int _selectedTab = -1;

		#region Constructors

		public DashboardTabView()
		{
		}

		public DashboardTabView(CGRect frame)
			: base(frame)
		{
		}

		public DashboardTabView(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public DashboardTabView(NSCoder coder)
			: base(coder)
		{
		}

		#endregion

		#region Properties

		public int TabCount
		{
			get { return _pages.Count; }
		}

		/// <summary>
		/// The index of the page shown (-1 when none is); setting it shows that page, and loads it when the view is in a
		/// window (not while its nib loads, before its dashboard has an entry: the dashboard loads it when it gets one).
		/// </summary>
		public int SelectedTab
		{
			get { return _selectedTab; }
			set
			{
				if (value < 0 || value >= _pages.Count)
				{
					return;
				}

				_selectedTab = value;
				ShowSelectedPage();
				if (Window != null)
				{
					ReloadSelectedTab();
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds a page: its content, the title and image of its button, the colour of its border,
		/// when it has something to show (null: always) and what loads it when it is selected.
		/// </summary>
		public void AddTabPage(NSView view, string title, IImage image, NSColor borderColor, Func<bool> shouldShow, Action onSelected, Action onDeselected = null)
		{
			var index = _pages.Count;
			var button = new NSButton
			{
				Title = title ?? string.Empty,
				Image = image != null ? image.ToNSImage() : null,
				BezelStyle = NSBezelStyle.Rounded
			};
			button.Activated += (sender, e) => SelectedTab = index;

			_pages.Add(new DashboardTabPage(view, button, borderColor, shouldShow, onSelected, onDeselected));
			AddSubview(button);

			RefreshButtons();
		}

		/// <summary>
		/// Shows the buttons of the pages that have something to show; moves off a selected page that has not.
		/// </summary>
		public void RefreshButtons()
		{
			var x = 0d;
			foreach (var page in _pages)
			{
				page.Button.Hidden = !page.IsShown;
				if (page.IsShown)
				{
					page.Button.Frame = new CGRect(x, (double)Bounds.Height - ButtonBarHeight, ButtonWidth, ButtonBarHeight);
					x += ButtonWidth;
				}
			}

			if (_selectedTab < 0 || _selectedTab >= _pages.Count || !_pages[_selectedTab].IsShown)
			{
				var first = _pages.FindIndex(p => p.IsShown);
				if (first >= 0 && first != _selectedTab)
				{
					SelectedTab = first;
				}
			}
		}

		/// <summary>
		/// Loads the selected page again (another entry is shown).
		/// </summary>
		public void ReloadSelectedTab()
		{
			if (_selectedTab >= 0 && _selectedTab < _pages.Count)
			{
				_pages[_selectedTab].OnSelected?.Invoke();
			}
		}

		private void ShowSelectedPage()
		{
			for (var i = 0; i < _pages.Count; i++)
			{
				var page = _pages[i];
				page.Button.State = i == _selectedTab ? NSCellStateValue.On : NSCellStateValue.Off;

				if (i == _selectedTab)
				{
					if (page.View != null && page.View.Superview != this)
					{
						page.View.Frame = new CGRect(0, 0, (double)Bounds.Width, Math.Max(0, (double)Bounds.Height - ButtonBarHeight));
						page.View.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
						AddSubview(page.View);
					}
				}
				else if (page.View != null && page.View.Superview == this)
				{
					page.View.RemoveFromSuperview();
					page.OnDeselected?.Invoke();
				}
			}
		}

		#endregion

		private class DashboardTabPage
		{
			public DashboardTabPage(NSView view, NSButton button, NSColor borderColor, Func<bool> shouldShow, Action onSelected, Action onDeselected)
			{
				View = view;
				Button = button;
				BorderColor = borderColor;
				ShouldShow = shouldShow;
				OnSelected = onSelected;
				OnDeselected = onDeselected;
			}

			public NSView View { get; private set; }

			public NSButton Button { get; private set; }

			public NSColor BorderColor { get; private set; }

			public Func<bool> ShouldShow { get; private set; }

			public Action OnSelected { get; private set; }

			public Action OnDeselected { get; private set; }

			public bool IsShown
			{
				get { return ShouldShow == null || ShouldShow(); }
			}
		}
	}
}

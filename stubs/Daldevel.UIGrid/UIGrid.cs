// Stands in for the grid of Daldevel.UIGrid: titled boxes, each of rows of cells, laid one under the other in a
// scroll view (a row as high as its tallest control, its cells side by side with their paddings).
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;

namespace Daldevel.UIGrid
{
	public class UIGrid
	{
		private const float RowHeight = 24f;
		private const float BoxMargin = 12f;
		private readonly List<UIGridBox> _boxes = new List<UIGridBox>();

		public IList<UIGridBox> Boxes
		{
			get { return _boxes.AsReadOnly(); }
		}

		/// <summary>Adds a box (with this title; none when null) under the others.</summary>
		public UIGridBox CreateBox(string title)
		{
			var box = new UIGridBox(title);
			_boxes.Add(box);
			return box;
		}

		/// <summary>The grid laid out in a scroll view.</summary>
		public NSView GetView()
		{
			var rowsWidth = _boxes.SelectMany(b => b.Rows).Select(RowWidth).DefaultIfEmpty(0f).Max();
			var width = rowsWidth + 2 * BoxMargin;
			var boxHeights = _boxes.Select(b => b.Rows.Count * RowHeight + (b.Title != null ? RowHeight : 0f) + BoxMargin).ToList();
			var height = boxHeights.Sum() + BoxMargin;

			var document = new NSView(new CGRect(0, 0, width, height));
			var top = height - BoxMargin;
			for (var i = 0; i < _boxes.Count; i++)
			{
				var grid = _boxes[i];
				var boxHeight = boxHeights[i];
				var box = new NSBox(new CGRect(BoxMargin, top - boxHeight, rowsWidth, boxHeight))
				{
					Title = grid.Title ?? string.Empty,
					TitlePosition = grid.Title != null ? NSTitlePosition.AtTop : NSTitlePosition.NoTitle,
				};

				var rowTop = boxHeight - (grid.Title != null ? RowHeight : 0f);
				foreach (var row in grid.Rows)
				{
					rowTop -= RowHeight;
					var x = 0f;
					foreach (var cell in row.Cells)
					{
						x += cell.LeftPadding;
						var cellWidth = CellWidth(cell);
						cell.View.Frame = new CGRect(x, rowTop, cellWidth, RowHeight);
						box.ContentView.AddSubview(cell.View);
						x += cellWidth + cell.RightPadding;
					}
				}

				document.AddSubview(box);
				top -= boxHeight;
			}

			var scrollView = new NSScrollView(new CGRect(0, 0, width, height))
			{
				TranslatesAutoresizingMaskIntoConstraints = false,
				DocumentView = document,
			};
			return scrollView;
		}

		private static float RowWidth(UIGridRow row)
		{
			return row.Cells.Sum(c => c.LeftPadding + CellWidth(c) + c.RightPadding);
		}

		private static float CellWidth(UICell cell)
		{
			return cell.Width > 0f ? cell.Width : (float)Math.Max(cell.View.Frame.Width, RowHeight);
		}
	}

	public class UIGridBox
	{
		private readonly List<UIGridRow> _rows = new List<UIGridRow>();

		public UIGridBox(string title)
		{
			Title = title;
		}

		public string Title { get; private set; }

		public IList<UIGridRow> Rows
		{
			get { return _rows.AsReadOnly(); }
		}

		/// <summary>Adds a row under the others.</summary>
		public UIGridRow CreateRow()
		{
			var row = new UIGridRow();
			_rows.Add(row);
			return row;
		}
	}

	public class UIGridRow
	{
		private readonly List<UICell> _cells = new List<UICell>();

		public IList<UICell> Cells
		{
			get { return _cells.AsReadOnly(); }
		}

		/// <summary>Adds a cell after the others.</summary>
		public void AddCell(UICell cell)
		{
			if (cell != null)
			{
				_cells.Add(cell);
			}
		}
	}
}

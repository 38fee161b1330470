// Stands in for the macOS framework (AppKit): array and tree controllers. They keep their content, arrange it by their
// sort descriptors and filter, keep a selection, and tell key-value observers (and so bindings) when these change.
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public partial class NSController : NSObject
	{
		public NSController () { }

		public NSController (NSCoder coder) { }

		public NSController (IntPtr handle) : base (handle) { }
	}

	public partial class NSObjectController : NSController
	{
		NSObject content;

		public NSObjectController () { }

		public NSObjectController (NSObject content) { this.content = content; }

		public NSObjectController (NSCoder coder) : base (coder) { }

		public NSObjectController (IntPtr handle) : base (handle) { }

		public virtual NSObject Content {
			get => content;
			set {
				WillChangeValue ("content");
				content = value;
				DidChangeValue ("content");
				ContentChanged ();
			}
		}

		internal virtual void ContentChanged () { }

		public virtual bool Editable { get; set; } = true;

		public virtual bool CanAdd => Editable;

		public virtual void Prepare (NSObject sender) { }

		protected static IEnumerable<NSObject> Items (NSObject content)
		{
			switch (content) {
			case null: return Enumerable.Empty<NSObject> ();
			case NSNull _: return Enumerable.Empty<NSObject> ();
			case NSArray a: return a;
			case NSSet s: return s;
			default: return new [] { content };
			}
		}
	}

	public partial class NSArrayController : NSObjectController
	{
		readonly List<NSObject> content = new List<NSObject> ();
		List<NSObject> arranged = new List<NSObject> ();
		readonly SortedSet<nuint> selection = new SortedSet<nuint> (NSIndexSet.Order);
		NSSortDescriptor [] sortDescriptors = new NSSortDescriptor [0];
		NSPredicate filter;

		public NSArrayController () { }

		public NSArrayController (NSCoder coder) : base (coder) { }

		public NSArrayController (IntPtr handle) : base (handle) { }

		public virtual bool AvoidsEmptySelection { get; set; } = true;

		public virtual bool SelectsInsertedObjects { get; set; } = true;

		public override NSObject Content {
			get => NSArray.FromNSObjects (content.ToArray ());
			set => base.Content = value;
		}

		internal override void ContentChanged ()
		{
			content.Clear ();
			content.AddRange (Items (base.Content));
			Rearrange ();
		}

		public virtual NSObject [] SortDescriptors {
			get => sortDescriptors.ToArray<NSObject> ();
			set {
				WillChangeValue ("sortDescriptors");
				sortDescriptors = value?.OfType<NSSortDescriptor> ().ToArray () ?? new NSSortDescriptor [0];
				DidChangeValue ("sortDescriptors");
				Rearrange ();
			}
		}

		public virtual NSPredicate FilterPredicate {
			get => filter;
			set {
				WillChangeValue ("filterPredicate");
				filter = value;
				DidChangeValue ("filterPredicate");
				Rearrange ();
			}
		}

		public virtual NSObject [] ArrangedObjects () => arranged.ToArray ();

		[Export ("arrangedObjects")]
		NSArray ArrangedObjectsArray () => NSArray.FromNSObjects (arranged.ToArray ());

		public virtual void RearrangeObjects () => Rearrange ();

		/// <summary>Sorts and filters the content again; the selection keeps the same objects where it can.</summary>
		void Rearrange ()
		{
			var kept = SelectedObjects;
			var list = ArrangeObjects (content.ToArray ()).ToList ();
			WillChangeValue ("arrangedObjects");
			arranged = list;
			DidChangeValue ("arrangedObjects");
			var indexes = kept.Select (o => arranged.IndexOf (o)).Where (i => i >= 0).Select (i => (nuint) i).ToList ();
			if (indexes.Count == 0 && AvoidsEmptySelection && arranged.Count > 0)
				indexes.Add (0);
			Select (indexes);
		}

		/// <summary>Filters by the filter predicate and sorts by the sort descriptors.</summary>
		public virtual NSObject [] ArrangeObjects (NSObject [] objects)
		{
			IEnumerable<NSObject> items = objects ?? new NSObject [0];
			if (filter != null)
				items = items.Where (o => filter.EvaluateWithObject (o));
			if (sortDescriptors.Length > 0)
				items = items.OrderBy (o => o, Comparer<NSObject>.Create (Compare));
			return items.ToArray ();
		}

		int Compare (NSObject a, NSObject b)
		{
			foreach (var d in sortDescriptors) {
				var c = (int) d.Compare (a, b);
				if (c != 0)
					return c;
			}
			return 0;
		}

		void Select (IEnumerable<nuint> indexes)
		{
			var set = new SortedSet<nuint> (indexes.Where (i => i < (nuint) arranged.Count), NSIndexSet.Order);
			if (set.SetEquals (selection))
				return;
			WillChangeValue ("selectionIndexes");
			WillChangeValue ("selectionIndex");
			WillChangeValue ("selectedObjects");
			selection.Clear ();
			selection.UnionWith (set);
			DidChangeValue ("selectedObjects");
			DidChangeValue ("selectionIndex");
			DidChangeValue ("selectionIndexes");
		}

		public virtual NSObject [] SelectedObjects {
			get => selection.Select (i => arranged [(int) i]).ToArray ();
			set => Select ((value ?? new NSObject [0]).Select (o => arranged.IndexOf (o)).Where (i => i >= 0).Select (i => (nuint) i));
		}

		[Export ("selectedObjects")]
		NSArray SelectedObjectsArray () => NSArray.FromNSObjects (SelectedObjects);

		// As the classic binding has it: a 64-bit index (a nuint converts to it, and so does a ulong).
		public virtual ulong SelectionIndex {
			get => selection.Count > 0 ? (ulong) selection.Min : (ulong) NSRange.NotFound;
			set => Select (new [] { (nuint) value });
		}

		public virtual NSIndexSet SelectionIndexes {
			get {
				var set = new NSMutableIndexSet ();
				foreach (var i in selection)
					set.Add (i);
				return set;
			}
			set => Select (value?.ToArray () ?? new nuint [0]);
		}

		public virtual void AddObject (NSObject obj)
		{
			WillChangeValue ("content");
			content.Add (obj);
			DidChangeValue ("content");
			Rearrange ();
			if (SelectsInsertedObjects)
				SelectedObjects = new [] { obj };
		}

		public virtual void AddObjects (NSObject [] objects)
		{
			WillChangeValue ("content");
			content.AddRange (objects ?? new NSObject [0]);
			DidChangeValue ("content");
			Rearrange ();
			if (SelectsInsertedObjects && objects != null)
				SelectedObjects = objects;
		}

		public virtual void AddObjects (NSArray objects) => AddObjects (objects?.ToArray ());

		public virtual void Insert (NSObject aObject, nint index)
		{
			WillChangeValue ("content");
			content.Insert ((int) Math.Max (0, Math.Min ((long) index, content.Count)), aObject);
			DidChangeValue ("content");
			Rearrange ();
			if (SelectsInsertedObjects)
				SelectedObjects = new [] { aObject };
		}

		public virtual void RemoveObject (NSObject obj) => RemoveObjects (new [] { obj });

		public virtual void RemoveObjects (NSObject [] objects)
		{
			WillChangeValue ("content");
			foreach (var o in objects ?? new NSObject [0])
				content.Remove (o);
			DidChangeValue ("content");
			Rearrange ();
		}

		public virtual void RemoveAt (nint index)
		{
			if (index >= 0 && index < arranged.Count)
				RemoveObject (arranged [(int) index]);
		}

		public virtual void Remove (NSObject object1) => RemoveObject (object1);

		public virtual void Remove (NSObject [] objects) => RemoveObjects (objects);

		public virtual void Remove (NSIndexSet indexes)
		{
			var items = (indexes ?? new NSIndexSet ()).Where (i => i < (nuint) arranged.Count).Select (i => arranged [(int) i]).ToArray ();
			RemoveObjects (items);
		}
	}

	public partial class NSTreeNode : NSObject
	{
		readonly List<NSTreeNode> children = new List<NSTreeNode> ();

		// how a tree controller's node makes its children: when they are first asked for, as AppKit does
		Action make;

		public NSTreeNode (NSObject modelObject) { RepresentedObject = modelObject; }

		public NSTreeNode (IntPtr handle) : base (handle) { }

		List<NSTreeNode> Made {
			get {
				var m = make;
				make = null;
				m?.Invoke ();
				return children;
			}
		}

		internal void MakeChildrenLater (Action make) => this.make = make;

		public virtual NSObject RepresentedObject { get; }

		/// <summary>A key the node does not have is its represented object's (what a cell view binds on the item shown).</summary>
		public override NSObject ValueForUndefinedKey (NSString key) => RepresentedObject != null ? RepresentedObject.ValueForKey (key) : base.ValueForUndefinedKey (key);

		public virtual NSTreeNode ParentNode { get; private set; }

		public virtual NSTreeNode [] Children => Made.ToArray ();

		public virtual NSTreeNode [] ChildNodes => Made.ToArray ();

		public virtual bool IsLeaf => Made.Count == 0;

		public virtual NSIndexPath IndexPath {
			get {
				var path = new List<nuint> ();
				for (var n = this; n.ParentNode != null; n = n.ParentNode)
					path.Insert (0, (nuint) n.ParentNode.children.IndexOf (n));
				return NSIndexPath.FromIndexes (path.ToArray ());
			}
		}

		public virtual NSTreeNode DescendantNode (NSIndexPath indexPath)
		{
			var node = this;
			for (nint i = 0; node != null && i < (nint) indexPath.Length; i++) {
				var at = (int) indexPath.IndexAtPosition (i);
				node = at < node.Made.Count ? node.children [at] : null;
			}
			return node;
		}

		internal void Add (NSTreeNode child)
		{
			child.ParentNode = this;
			children.Add (child);
		}
	}

	public partial class NSTreeController : NSObjectController
	{
		readonly List<NSObject> roots = new List<NSObject> ();
		NSTreeNode arranged = new NSTreeNode ((NSObject) null);
		readonly List<NSIndexPath> selection = new List<NSIndexPath> ();
		NSSortDescriptor [] sortDescriptors = new NSSortDescriptor [0];

		public NSTreeController () { }

		public NSTreeController (NSCoder coder) : base (coder) { }

		public NSTreeController (IntPtr handle) : base (handle) { }

		/// <summary>The key of an object's children (an array), of its child count, and of its being a leaf.</summary>
		public virtual string ChildrenKeyPath { get; set; } = "children";

		public virtual string LeafKeyPath { get; set; }

		public virtual bool AvoidsEmptySelection { get; set; } = true;

		public virtual bool SelectsInsertedObjects { get; set; } = true;

		public override NSObject Content {
			get => NSArray.FromNSObjects (roots.ToArray ());
			set => base.Content = value;
		}

		internal override void ContentChanged ()
		{
			roots.Clear ();
			roots.AddRange (Items (base.Content));
			Rearrange ();
		}

		public virtual NSSortDescriptor [] SortDescriptors {
			get => sortDescriptors;
			set {
				sortDescriptors = value ?? new NSSortDescriptor [0];
				Rearrange ();
			}
		}

		/// <summary>The root proxy node: its ChildNodes are the content's objects, with their children under them.</summary>
		public virtual NSTreeNode ArrangedObjects () => arranged;

		[Export ("arrangedObjects")]
		NSTreeNode ArrangedObjectsNode () => arranged;

		public virtual void RearrangeObjects () => Rearrange ();

		IEnumerable<NSObject> ChildrenOf (NSObject item)
		{
			if (string.IsNullOrEmpty (ChildrenKeyPath) || item == null)
				return Enumerable.Empty<NSObject> ();
			if (LeafKeyPath != null && (Value (item, LeafKeyPath) as NSNumber)?.BoolValue == true)
				return Enumerable.Empty<NSObject> ();
			return Items (Value (item, ChildrenKeyPath));
		}

		static NSObject Value (NSObject item, string keyPath)
		{
			try {
				return item.ValueForKeyPath (new NSString (keyPath));
			} catch (ObjCException) {
				return null;
			}
		}

		IEnumerable<NSObject> Sorted (IEnumerable<NSObject> items)
		{
			if (sortDescriptors.Length == 0)
				return items;
			return items.OrderBy (o => o, Comparer<NSObject>.Create ((a, b) => {
				foreach (var d in sortDescriptors) {
					var c = (int) d.Compare (a, b);
					if (c != 0)
						return c;
				}
				return 0;
			}));
		}

		void Build (NSTreeNode node, IEnumerable<NSObject> items, int depth)
		{
			foreach (var o in Sorted (items)) {
				var child = new NSTreeNode (o);
				node.Add (child);
				if (depth < 64)
					child.MakeChildrenLater (() => Build (child, ChildrenOf (o), depth + 1));
			}
		}

		void Rearrange ()
		{
			var kept = SelectedObjects;
			var root = new NSTreeNode ((NSObject) null);
			Build (root, roots, 0);
			WillChangeValue ("arrangedObjects");
			arranged = root;
			DidChangeValue ("arrangedObjects");
			var paths = kept.Select (Find).Where (p => p != null).ToList ();
			if (paths.Count == 0 && AvoidsEmptySelection && arranged.ChildNodes.Length > 0)
				paths.Add (NSIndexPath.FromIndex (0));
			SetSelection (paths);
		}

		// breadth first: an object near the top is found without making the nodes deep below
		NSIndexPath Find (NSObject o)
		{
			var queue = new Queue<NSTreeNode> (arranged.ChildNodes);
			while (queue.Count > 0) {
				var n = queue.Dequeue ();
				if (n.RepresentedObject == o)
					return n.IndexPath;
				foreach (var c in n.ChildNodes)
					queue.Enqueue (c);
			}
			return null;
		}

		void SetSelection (IEnumerable<NSIndexPath> paths)
		{
			WillChangeValue ("selectionIndexPaths");
			WillChangeValue ("selectionIndexPath");
			WillChangeValue ("selectedObjects");
			WillChangeValue ("selectedNodes");
			selection.Clear ();
			selection.AddRange (paths.Where (p => arranged.DescendantNode (p) != null));
			DidChangeValue ("selectedNodes");
			DidChangeValue ("selectedObjects");
			DidChangeValue ("selectionIndexPath");
			DidChangeValue ("selectionIndexPaths");
		}

		public virtual NSTreeNode [] SelectedNodes => selection.Select (p => arranged.DescendantNode (p)).Where (n => n != null).ToArray ();

		public virtual NSObject [] SelectedObjects => SelectedNodes.Select (n => n.RepresentedObject).ToArray ();

		[Export ("selectedObjects")]
		NSArray SelectedObjectsArray () => NSArray.FromNSObjects (SelectedObjects);

		public virtual NSIndexPath SelectionIndexPath => selection.FirstOrDefault ();

		public virtual NSIndexPath [] SelectionIndexPaths => selection.ToArray ();

		[Export ("selectionIndexPaths")]
		NSArray SelectionIndexPathsArray {
			get => NSArray.FromNSObjects (SelectionIndexPaths);
			set => SetSelectionIndexPaths (value?.ToArray ().OfType<NSIndexPath> ().ToArray ());
		}

		public virtual bool SetSelectionIndexPaths (NSIndexPath [] indexPaths)
		{
			SetSelection ((indexPaths ?? new NSIndexPath [0]).Where (p => p != null));
			return true;
		}

		/// <summary>Adds an object at the top level.</summary>
		public virtual void AddObject (NSObject obj)
		{
			WillChangeValue ("content");
			roots.Add (obj);
			DidChangeValue ("content");
			Rearrange ();
			if (SelectsInsertedObjects)
				SetSelection (new [] { Find (obj) }.Where (p => p != null));
		}

		/// <summary>Inserts an object at an index path: among the children of the object at the parent path.</summary>
		public virtual void InsertObject (NSObject obj, NSIndexPath indexPath)
		{
			var length = (nint) indexPath.Length;
			var at = (int) indexPath.IndexAtPosition (length - 1);
			WillChangeValue ("content");
			if (length <= 1) {
				roots.Insert (Math.Min (at, roots.Count), obj);
			} else {
				var parentPath = NSIndexPath.FromIndexes (Enumerable.Range (0, (int) length - 1).Select (i => indexPath.IndexAtPosition (i)).ToArray ());
				var parent = arranged.DescendantNode (parentPath)?.RepresentedObject;
				if (Value (parent, ChildrenKeyPath) is NSMutableArray children)
					children.Insert (obj, (nint) Math.Min (at, (int) children.Count));
			}
			DidChangeValue ("content");
			Rearrange ();
			if (SelectsInsertedObjects)
				SetSelection (new [] { Find (obj) }.Where (p => p != null));
		}

		/// <summary>Removes the selected objects from their parents' children (or from the top level).</summary>
		public virtual void Remove (NSObject sender)
		{
			var nodes = SelectedNodes;
			if (nodes.Length == 0)
				return;
			WillChangeValue ("content");
			foreach (var node in nodes) {
				if (node.ParentNode?.RepresentedObject == null)
					roots.Remove (node.RepresentedObject);
				else if (Value (node.ParentNode.RepresentedObject, ChildrenKeyPath) is NSMutableArray children)
					children.RemoveObject ((nint) (long) children.IndexOf (node.RepresentedObject));
			}
			DidChangeValue ("content");
			Rearrange ();
		}
	}
}

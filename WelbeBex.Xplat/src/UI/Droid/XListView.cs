/*
 * Android list built on RecyclerView that draws its content from an IListViewBinder instead of a
 * plain adapter. Setting Binder wraps it in a private BinderAdapter, which flattens an optional
 * header, each section header with its rows, and an optional footer into one cached list of item
 * types. All position and RowPath conversions walk that list. Changing the header or footer, or
 * calling NotifyDataChanged, drops the cache so it is rebuilt on next use, and an optional
 * decoration draws row separators.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace WelbeBex.Xplat.UI.Droid {
	public class XListView : RecyclerView, IListView {
		private IView headerView;
		private IView footerView;
		private Separator separator;
		public XListView(Context context) : base(context) {
			this.VerticalScrollBarEnabled = true;
			this.HorizontalScrollBarEnabled = false;

			// Setting HideRowSeparators to false here installs the Separator decoration, so
			// separators show by default.
			HasFixedSize = true;
			HideRowSeparators = false;
			SetLayoutManager(new LinearLayoutManager(context));
		}
		public float WidthFloat => Width;
		public float HeightFloat => Height;
		public IListViewBinder Binder {
			get {
				return (this.GetAdapter() as BinderAdapter)?.Binder;
			}
			// Each assignment builds a new BinderAdapter with an empty item cache. It calls
			// base.SetAdapter because this class's SetAdapter override throws.
			set => base.SetAdapter(new BinderAdapter(this, value));
		}

		public Colour BackgroundColour {
			get => Background as ColorDrawable ?? Colour.Transparent;
			set => Background = value;
		}

		public bool HideRowSeparators {
			get => separator == null;
			// The null checks make repeated sets of the same value do nothing, so at most one
			// decoration is attached.
			set {
				if(!value && separator == null) {
					separator = new Separator(Context);
					AddItemDecoration(separator);
				} else if(value && separator != null) {
					RemoveItemDecoration(separator);
					separator = null;
				}
			}
		}
		public Colour RowSeparatorColour {
			get => separator?.Colour ?? Colour.Transparent;
			// While separators are hidden the value is dropped and the getter reports transparent;
			// unhiding later starts from the default grey again.
			set {
				if(separator != null) {
					separator.Colour = value;
				}
			}
		}
		public List<IListViewRow> VisibleRows {
			get {
				var visible = new List<IListViewRow>();
				// Only views in the current view tree are found, which for a RecyclerView means
				// rows laid out now, not every row in the data.
				this.FindDescendants<XListViewRow>().ForEach(row => visible.Add(row));
				return visible;
			}
		}
		public IView HeaderView {
			get => headerView;
			set {
				// A new header shifts every later position, so the adapter's cached item list is
				// dropped and a full refresh is requested.
				headerView = value;
				(this.GetAdapter() as BinderAdapter)?.NotifyDataChanged();
			}
		}
		public IView FooterView {
			get => footerView;
			set {
				footerView = value;
				(this.GetAdapter() as BinderAdapter)?.NotifyDataChanged();
			}
		}
		public bool IsHidden {
			get => Visibility != ViewStates.Visible;
			set {
				Visibility = value ? ViewStates.Gone : ViewStates.Visible;
			}
		}

		public virtual void NotifyDataChanged() {
			(this.GetAdapter() as BinderAdapter)?.NotifyDataChanged();
		}
		public IListViewRow GetRowAtPath(RowPath rowPath) {
			// The layout manager only has views for laid-out positions, so an off-screen or
			// unmatched row path returns null.
			var pos = (this.GetAdapter() as BinderAdapter)?.PositionFromRowPath(rowPath) ?? -1;

			if(pos >= 0) {
				// The layout manager may return the container layout which embeds the actual row.
				var view = GetLayoutManager().FindViewByPosition(pos);
				if(view is IListViewRow row)
					return row;
				else if(view is FrameLayout containerLayout && containerLayout.ChildCount > 0)
					return containerLayout.GetChildAt(0) as IListViewRow;
			}
			return null;
		}
		public virtual void ConfigureDefaults() {

		}

		public override void SetAdapter(Adapter adapter) => throw new InvalidOperationException(
			$"This {nameof(RecyclerView)} implementation doesn't support calling {nameof(SetAdapter)}() - please use the {nameof(Binder)} property instead.");

		/// <summary>
		/// Converts an item represented by a flattened position in the dataset list
		/// into a RowPath that identifies it by section/row
		/// </summary>
		public RowPath RowPathFromPosition(int position) => (this.GetAdapter() as BinderAdapter)?.RowPathFromPosition(position) ?? RowPath.Empty;
		/// <summary>
		/// Converts a RowPath containing section/row into a flattened RecyclerView position
		/// </summary>
		public int PositionFromRowPath(RowPath rowPath) => (this.GetAdapter() as BinderAdapter)?.PositionFromRowPath(rowPath) ?? -1;

		int IView.Width => Width;
		int IView.Height => Height;

		private class BinderAdapter : RecyclerView.Adapter {
			private WeakReference<XListView> listViewRef;
			private IListViewBinder binder;
			private List<ItemType> itemTypes;
			public BinderAdapter(XListView listView, IListViewBinder binder) {
				listViewRef = new WeakReference<XListView>(listView);
				this.binder = binder;
			}
			public IListViewBinder Binder => binder;
			// Visible items
			private List<ItemType> ItemTypes {
				// Built lazily and kept until NotifyDataChanged. Example: a header and two
				// sections of 2 and 1 rows give [Header, SectionHeader, Row, Row, SectionHeader,
				// Row], so ItemCount is 6.
				get {
					if(itemTypes == null) {
						itemTypes = new List<ItemType>();
						var listView = GetListView();
						if(listView.HeaderView != null)
							itemTypes.Add(ItemType.Header);
						for(var i = 0; i < this.binder.GetSectionCount(); i++) {
							itemTypes.Add(ItemType.SectionHeader);
							for(var n = 0; n < this.binder.GetRowCount(i); n++) {
								itemTypes.Add(ItemType.Row);
							}
						}
						if(listView.FooterView != null)
							itemTypes.Add(ItemType.Footer);
					}
					return itemTypes;
				}
			}
			public override int ItemCount => ItemTypes.Count;
			public void NotifyDataChanged() {
				// Invalidate cache
				itemTypes = null;

				// The cache must be cleared first, because the RecyclerView then asks for
				// ItemCount and view types again.
				NotifyDataSetChanged();
			}
			private XListView GetListView() {
				this.listViewRef.TryGetTarget(out var listView);
				return listView;
			}

			internal RowPath RowPathFromPosition(int position) {
				var section = -1;
				var row = -1;
				// Counts section headers and rows up to position. With [Header, SectionHeader,
				// Row, Row, SectionHeader, Row], position 3 gives (0, 1), position 4 gives (1, -1)
				// for a section header, and position 0 gives (-1, -1).
				for(var i = 0; i <= position; i++) {
					if(this.ItemTypes[i] == ItemType.SectionHeader) {
						section++;
						row = -1;
					} else if(this.ItemTypes[i] == ItemType.Row) {
						row++;
					}
				}
				return new RowPath(section, row);
			}
			internal int PositionFromRowPath(RowPath rowPath) {
				// Advances a running path the same way as RowPathFromPosition and stops at the
				// first item whose path equals rowPath, so a section header is found by passing
				// Row -1.
				var position = -1;
				var currentRowPath = RowPath.Empty;
				foreach(var type in ItemTypes) {
					position++;
					if(type == ItemType.SectionHeader) {
						currentRowPath.Section++;
						currentRowPath.Row = -1;
					} else if(type == ItemType.Row) {
						currentRowPath.Row++;
					}

					if(currentRowPath == rowPath) {
						break;
					}
				}
				return position;
			}
			public override int GetItemViewType(int position) => (int)ItemTypes[position];
			/// <summary>
			/// Each holder wraps a new container that fills the width and wraps its content's
			/// height. Row and section header views are added on first bind; header and footer
			/// views are attached here.
			/// </summary>
			public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) {
				var listView = GetListView();

				var rootView = new XContainerView(parent.Context);
				rootView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

				RecyclerView.ViewHolder holder = null;

				switch((ItemType)viewType) {
					case ItemType.Row:
						holder = new TypedViewHolder<XListViewRow>(rootView);
						// AdapterPosition is read when the click happens, so the click maps to the
						// row the holder is bound to at that moment.
						holder.ItemView.Click += (a, b) => OnClick(holder.AdapterPosition);
						break;
					case ItemType.SectionHeader:
						holder = new TypedViewHolder<XListViewSectionHeader>(rootView);
						break;
					case ItemType.Header: {
						// Header/footer layouts are dynamic and can change; only ever keep one child
						if(listView.HeaderView != null) {
							if(rootView.ChildCount == 0) {
								var header = (listView.HeaderView as View);
								// A view can have only one parent, so the header is detached from
								// any earlier container; its own layout height is kept, or match
								// parent if it has none.
								if(header.Parent != null && header.Parent != rootView)
									(header.Parent as ViewGroup).RemoveView(header);
								rootView.AddView(header, ViewGroup.LayoutParams.MatchParent, header.LayoutParameters?.Height ?? ViewGroup.LayoutParams.MatchParent);
							}
						}
						// Header and footer holders keep View null, so OnBindViewHolder never
						// adjusts their height.
						holder = new TypedViewHolder<View>(rootView);
						break;
					}
					case ItemType.Footer: {
						// Header/footer layouts are dynamic and can change; only ever keep one child
						if(listView.FooterView != null) {
							if(rootView.ChildCount == 0) {
								var footer = (listView.FooterView as View);
								if(footer.Parent != null && footer.Parent != rootView)
									(footer.Parent as ViewGroup).RemoveView(footer);
								rootView.AddView(footer, ViewGroup.LayoutParams.MatchParent, footer.LayoutParameters?.Height ?? ViewGroup.LayoutParams.MatchParent);
							}
						}
						holder = new TypedViewHolder<View>(rootView);
						break;
					}
				}

				return holder;
			}
			public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) {
				var rowPath = RowPathFromPosition(position);
				View view = null;
				int height = 0;

				switch(ItemTypes[position]) {
					case ItemType.Row: {
						var typedHolder = holder as TypedViewHolder<XListViewRow>;
						// Row views are created once per holder and reused; every bind refreshes
						// the content and reads the row height again.
						if(typedHolder.View == null) {
							var row = (XListViewRow)binder.CreateRowWithTypeCheck(typeof(XListViewRow), rowPath);
							(typedHolder.ItemView as XContainerView).AddView(row, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
							typedHolder.View = row;
						}
						binder.BindRow(rowPath, typedHolder.View);
						height = binder.GetRowHeight(rowPath);
						view = typedHolder.View;
						break;
					}
					case ItemType.SectionHeader: { 
						var typedHolder = holder as TypedViewHolder<XListViewSectionHeader>;
						if(typedHolder.View == null) {
							var view2 = (XListViewSectionHeader)Binder?.CreateSectionHeaderWithTypeCheck(typeof(XListViewSectionHeader), rowPath.Section);
							// If the binder returns no section header, the container stays empty,
							// binding is skipped and, with view left null, no height is applied.
							if(view2 != null)
								(typedHolder.ItemView as XContainerView).AddView(view2, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
							typedHolder.View = view2;
						}
						if(typedHolder.View != null)
							binder.BindSectionHeader(rowPath.Section, typedHolder.View);

						height = binder.GetSectionHeaderHeight(rowPath.Section);
						view = typedHolder.View;
						break;
					}
					case ItemType.Header: {
						var container = holder.ItemView as XContainerView;
						var header = GetListView()?.HeaderView as View;
						// A reused header holder may still show an earlier header; keep only the current one.
						if(header != null && header.Parent != container) {
							container.RemoveAllViews();
							(header.Parent as ViewGroup)?.RemoveView(header);
							container.AddView(header, ViewGroup.LayoutParams.MatchParent, header.LayoutParameters?.Height ?? ViewGroup.LayoutParams.MatchParent);
						}
						break;
					}
				}

				// Adjust height if required
				height = height.dp();
				if(view != null) {
					if(height == 0 || view.Height != height)
						holder.ItemView.LayoutParameters = new RecyclerView.LayoutParams(ViewGroup.LayoutParams.MatchParent, height);
				}
			}
			private void OnClick(int position) {
				var rowPath = RowPathFromPosition(position);
				// Row -1 means a header position, so only real rows reach the binder.
				if(rowPath.Row >= 0)
					binder.OnRowActioned(rowPath);
			}

			private enum ItemType {
				Header = 0,
				SectionHeader = 1,
				Row = 2,
				Footer = 3,
			}

			private class TypedViewHolder<TView> : RecyclerView.ViewHolder where TView : Android.Views.View {
				public TypedViewHolder(XContainerView container) : base(container) {
				}

				public TView View { get; set; }
			}

		}
		private class Separator : RecyclerView.ItemDecoration {
			private ColorDrawable separator;
			private const int separatorHeight = 1;
			public Separator(Context context) {
				separator = Colour.FromRGB(190, 190, 190);
			}

			public Colour Colour {
				get => separator.Color;
				set => separator.Color = value;
			}

			/// <summary>
			/// Draws a separatorHeight-pixel strip under every attached child, header and footer
			/// included, spanning the list's width inside its horizontal padding.
			/// </summary>
			public override void OnDraw(Canvas canvas, RecyclerView parent, RecyclerView.State state) {
				var left = parent.PaddingLeft;
				var right = parent.Width - parent.PaddingRight;
				for(var i = 0; i < parent.ChildCount; i++) {
					var child = parent.GetChildAt(i);
					var viewLayoutParams = (RecyclerView.LayoutParams)child.LayoutParameters;
					var top = child.Bottom + viewLayoutParams.BottomMargin;
					var bottom = top + separatorHeight;
					separator.SetBounds(left, top, right, bottom);
					separator.Draw(canvas);
				}
			}
			public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state) {
				base.GetItemOffsets(outRect, view, parent, state);
				// Each item is offset down by the separator height, which leaves room for the
				// strip drawn under the item above it.
				outRect.Top = separatorHeight;
			}
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Reflection;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI{
	/// <summary>
	/// Provides a tree view for hierarchical structures like <see cref="IHierarchy{T}"/>s.
	/// </summary>
	/// <include file='Tag.xmldoc' path='doc/tag[@name="note(MultiLevelTreeStyle)"]'/>
	/// <h3 id="choosing">Choosing objects to include in the hierarchy</h3>
	/// <para>The property <see cref="ItemsSource"/> defines the hierarchy that is displayed
	/// by the hierarchy view or alternatively <see cref="Hierarchy"/>. Changes to the collection
	/// will be reflected inside the hierarchy. Sub collections are identified to be children
	/// if the they are instances of <see cref="IEnumerable"/>. </para>
	/// <para>The value of <see cref="ItemsSource"/> is directly bound to the
	/// transformed <see cref="Hierarchy"/>. While it is also possible to define
	/// only <see cref="Hierarchy"/> as property, <see cref="ItemsSource"/> should be used when designing the
	/// application with Expressions. (This is because of some limitations of the design time
	/// support of Expressions <i>Blend</i> and <i>Web Matrix</i>. Both applications do not 
	/// correctly refresh the user interface when the property <see cref="Hierarchy"/>
	/// is specified inside the XAML or changed via the property grid.) </para>
	/// <h3 id="displaying">Display elements and templates in the hierarchy</h3>
	/// <para>To display an object in the hierarchy either <see cref="GroupTemplate"/> or
	/// <see cref="LeafTemplate"/> is used depending on whether the object is identified to be a leaf
	/// or a group. While both <see cref="LeafTemplate"/> and <see cref="GroupTemplate"/> specify a simple
	/// template for the display of elements in the hierarchy, the properties <see cref="LeafTemplateSelector"/>
	/// and <see cref="GroupTemplateSelector"/> can be set to <see cref="DataTemplateSelector"/> that allow
	/// inspecting the element at hand and then selecting the approriate template.</para>
	/// <para>A very common scenario is that one of both templates is specified and the other one
	/// should be equal to the <i>ItemTemplate</i> of the hierarchy as specified in the
	/// style of the <see cref="MultiLevelTreeStyle"/>. In this situation one may simply not modify
	/// the appropriate property of HierarchyView&lt;T&gt;. </para>
	/// <h3 id="visualtree">Customizing the visual tree</h3>
	/// <para> To completely replace the visual tree that is created to display the hierarchy one can
	/// use the style taken from the <see cref="MultiLevelTreeStyle"/>. The value of the <see cref="Control.Template"/>
	/// property must contain an <i>ItemsPresenter</i>. </para>
	/// <para> It is also possible to specify a different template for leafs and groups. Simply specify
	/// a different value for the property <see cref="ContentControl.ContentTemplate"/> and 
	/// <see cref="ContentControl.ContentTemplateSelector"/>, <i>Binding to ItemTemplate</i> and
	/// <i>Binding to ItemTemplateSelector</i> respectively in the visual tree. </para>
	/// <para> One has to take care however, when using these techniques regarding the managment of the <i>IsExpanded</i> state.
    /// The only supported template modifications are to set the item or data templates. Othe template modifications, like adding Expander elements, etc. might because side effects.</para>
	[TemplatePart(Name="PART_ItemsControl",Type=typeof(System.Windows.Controls.ItemsControl))]
	[Obfuscation(ApplyToMembers=false, Exclude=true, StripAfterObfuscation=false)]
	public class HierarchyView<T> : System.Windows.Controls.Control where T : class
	{
		static HierarchyView(){
			System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(HierarchyView<T>),new System.Windows.FrameworkPropertyMetadata(typeof(HierarchyView<T>)));
		}


		/// <summary>
		/// The dependency property backing the <see cref="ItemTemplateSelector"/> property.
		/// </summary>
#if !SILVERLIGHT
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
#endif
		public static readonly DependencyProperty ItemTemplateSelectorProperty = DependencyProperty.Register("ItemTemplateSelector",typeof(System.Windows.Controls.DataTemplateSelector),typeof(HierarchyView<T>), new FrameworkPropertyMetadata(ItemTemplateSelectorFactory()));

		static DataTemplateSelector ItemTemplateSelectorFactory() {
			return new ContainerTemplateSelector();
		}



		/// <summary>
		/// Gets or sets the template selector providing the data templates for the 
		/// <see cref="HierarchyView&lt;T&gt;"/>.
		/// </summary>
		/// <remarks>
		/// Changeing the item or if a template selector depends on the state of an element a <see cref="CollectionChanged"/>
		/// event must be dispatched for the hierrachy. Such an event will change the state of the view.
		/// </remarks>
#if !SILVERLIGHT
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
#endif
		public System.Windows.Controls.DataTemplateSelector ItemTemplateSelector{
			get{ return (System.Windows.Controls.DataTemplateSelector)GetValue(ItemTemplateSelectorProperty); }
			set{ SetValue(ItemTemplateSelectorProperty,value); }
		}



		/// <summary>
		/// The dependency property backing the <see cref="ItemsSource"/> property.
		/// </summary>
#if !SILVERLIGHT
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
#endif
		public static readonly DependencyProperty ItemsSourceProperty = 
			DependencyProperty.Register("ItemsSource",typeof(System.Collections.IEnumerable),
			typeof(HierarchyView<T>),new FrameworkPropertyMetadata(Support.EmptyEnumerable<object>.Instance));

		/// <summary>
		/// Gets or sets the items inside the hierarchy with is displayed by this view.
		/// </summary>
		/// <remarks>
		/// In contrast to <see cref="Hierarchy"/> the value provided by this property will be transformed
		/// to be an <see cref="IEnumerable"/>. The <c>ItemsSource</c> will be bound to the <see cref="Hierarchy"/>
		/// specified. Please note that the value provided here will be used as the children of the root node.
		/// In consquence the root will not be display by the hierarchy view. 
		///</remarks>
#if !SILVERLIGHT
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
#endif
		public System.Collections.IEnumerable ItemsSource{
			get{ return (System.Collections.IEnumerable)GetValue(ItemsSourceProperty); }
			set{ SetValue(ItemsSourceProperty,value); }
		}


		readonly HierarchyConverter converter;
		readonly HierarchicalDataTemplate groupItemTemplate;

		/// <summary>
		/// Creates a new instance of <see cref="HierarchyView&lt;T&gt;"/>.
		/// </summary>
		public HierarchyView()
		{
			converter = new HierarchyConverter();
			Resources.Add("itemsConverter",converter);

			var data = new ContainerTemplateSelector();
			data.MyContainer = this;
			ItemTemplateSelector = data;

			groupItemTemplate = new HierarchicalDataTemplate();
			var binding = new Binding();
			binding.Converter = converter;
			groupItemTemplate.ItemsSource = binding;
			groupItemTemplate.ItemTemplateSelector = data;

			UpdateGroupTemplate();
		}


		internal static void OnHierarchyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
			HierarchyView<T> view = obj as HierarchyView<T>;
			if(view != null) view.OnHierarchyChanged(e.OldValue as IHierarchy<T>,e.NewValue as IHierarchy<T>);
		}




		/// <summary>
		/// The dependency property backing the property <see cref="Hierarchy"/>
		/// </summary>
#if !SILVERLIGHT
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
#endif
		public static readonly DependencyProperty HierarchyProperty = DependencyProperty.Register("Hierarchy", typeof(IHierarchy<T>), typeof(HierarchyView<T>), new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.AffectsRender,OnHierarchyChanged));
		/// <summary>
		/// Gets or sets the hierarchy that is display by this view.
		/// </summary>
		/// <remarks>
		/// This can be used as alternative to <see cref="ItemsSource"/>. As the
		/// values specified by this property will be changed to an <see cref="IEnumerable"/>, setting
		/// hierarchy may not correctly work with designers. Use <see cref="ItemsSource"/> to
		/// specify the hierarchy to view it the application will be designed to with Expression Blend 
		/// or Microsoft Web Matrix.
		/// </remarks>
#if !SILVERLIGHT
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
#endif
		public IHierarchy<T> Hierarchy{
			get{ return (IHierarchy<T>)GetValue(HierarchyProperty); }
			set{ SetValue(HierarchyProperty,value); }
		}

		/// <summary>
		/// Template method called after set of <see cref="Hierarchy"/>.
		/// </summary>
		/// <param name="oldHierarchy">The previous value for the <see cref="Hierarchy"/> property or <c>null</c>.</param>
		/// <param name="newHierarchy">The new value of <see cref="Hierarchy"/> or <c>null</c>.</param>
		protected virtual void OnHierarchyChanged(IHierarchy<T> oldHierarchy, IHierarchy<T> newHierarchy){
			if(oldHierarchy != null) {
				oldHierarchy.ItemChanged -= OnItemChanged;
			}
			converter.SetHierarchy(newHierarchy);
			if(newHierarchy != null) {
				ItemsSource = converter.Convert(newHierarchy.Root,typeof(IEnumerable),null,CultureInfo.CurrentCulture) as IEnumerable;
				newHierarchy.ItemChanged += OnItemChanged;
			} else {
				ItemsSource = null;
			}
		}


		/// <summary>
		/// Applies the template.
		/// </summary>
		public override void OnApplyTemplate() {
			itemsControl = GetTemplateChild("PART_ItemsControl") as ItemsControl;
		}


		ItemsControl itemsControl;

		//retrigger headertemplateselectors
		void OnItemChanged(object sender, HierarchyEventArgs<T> e) {
			if(itemsControl != null) {
				if(e.NewParent == e.OldParent) {
					IHierarchy<T> hier = sender as IHierarchy<T>;
					if(hier != null) {

						var path = new List<T>(8);
						T u = e.Item;

						while(u != hier.Root) {
							path.Add(u);
							u = hier.GetParent(u);
						}
						ItemsControl ic = itemsControl;
						for(int i = path.Count - 1;i >= 0;--i) {
							ic = ic.ItemContainerGenerator.ContainerFromItem(path[i]) as ItemsControl;
							if(ic == null) return;
						}
						if(ic is HeaderedItemsControl
      && ic.ReadLocalValue(HeaderedContentControl.HeaderTemplateSelectorProperty) == ItemTemplateSelector) {
							//Invalidating the HeaderTemplateSelectorProperty will not result in calls to the
							//SelectTemplate method of ContainerTemplateSelector
							ic.SetValue(HeaderedContentControl.HeaderTemplateSelectorProperty, null);
							ic.SetValue(HeaderedContentControl.HeaderTemplateSelectorProperty, ItemTemplateSelector);
						}
					}
				}
			}
		}




		/// <summary>
		/// Gets the converter used to transform a <see cref="IHierarchy{T}"/> into a collection of the items in the view.
		/// </summary>
		/// <remarks>
		/// This converter should be used is an application uses its own style for the
		/// tree view. As <see cref="MultiLevelTreeStyle"/> will set the <see cref="ItemsControl.ItemsPresenter"/>
		/// this converter will not be used as the style rather uses the <see cref="ItemsSource"/> as
		/// provided by the <see cref="HierarchyView&lt;T&gt;"/>.
		/// </remarks>
		public IValueConverter ItemsConverter {
			get { return converter; }
		}

		internal static void OnLeafTemplateChanged(DependencyObject pno, DependencyPropertyChangedEventArgs e) {
			var thv = pno as HierarchyView<T>;
			if(thv != null && thv.ItemTemplateSelector is ContainerTemplateSelector) {
				DataTemplateSelector ib = thv.ItemTemplateSelector;
				thv.ItemTemplateSelector = null;
				thv.ItemTemplateSelector = ib;
			}
		}


		void UpdateGroupTemplate() {
			var cp = new FrameworkElementFactory(typeof(ContentPresenter));
			cp.SetValue(ContentPresenter.ContentTemplateProperty, GroupTemplate);
			cp.SetValue(ContentPresenter.ContentTemplateSelectorProperty, GroupTemplateSelector);
			groupItemTemplate.VisualTree = cp;
		}



		/// <summary>
		/// The dependency property backing the <see cref="LeafTemplate"/> property.
		/// </summary>
#if !SILVERLIGHT
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
#endif
		public static readonly DependencyProperty LeafTemplateProperty = DependencyProperty.Register
			("LeafTemplate", typeof(DataTemplate), typeof(HierarchyView<T>), 
			new FrameworkPropertyMetadata(null, OnLeafTemplateChanged));
		/// <summary>
		/// Gets or sets the template for leafs 
		/// in the hierarchy.
		/// </summary>
#if !SILVERLIGHT
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
#endif
		public DataTemplate LeafTemplate
		{
			get { return (DataTemplate)GetValue(LeafTemplateProperty); }
			set { SetValue(LeafTemplateProperty, value); }
		}



		internal static void OnLeafTemplateSelectorChanged(DependencyObject pno, DependencyPropertyChangedEventArgs e) {
			var thv = pno as HierarchyView<T>;
			if(thv != null && thv.LeafTemplate == null && thv.ItemTemplateSelector is ContainerTemplateSelector) {
				DataTemplateSelector ib = thv.ItemTemplateSelector;
				thv.ItemTemplateSelector = null;
				thv.ItemTemplateSelector = ib;
			}
		}

		/// <summary>
		/// The dependency propety backing <see cref="LeafTemplateSelector"/>.
		/// </summary>
#if !SILVERLIGHT
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
#endif
		public static readonly DependencyProperty LeafTemplateSelectorProperty 
			= DependencyProperty.Register("LeafTemplateSelector", typeof(DataTemplateSelector), typeof(HierarchyView<T>), 
			new FrameworkPropertyMetadata(new DataTemplateSelector(), OnLeafTemplateSelectorChanged));
		/// <summary>
		/// Gets or sets the template selector that selects templates for leafs in the hierarchy.
		/// </summary>
		/// <remarks>
		/// One of both <see cref="LeafTemplate"/> or <see cref="LeafTemplateSelector"/> must 
		/// be specified when this property is used. If both are <c>null</c> and a 
		/// <see cref="ContainerTemplateSelector"/> as specified
		/// by <see cref="ItemTemplateSelector"/> is used, the template for leafs becomes <c>null</c>.
		/// In this situation the <see cref="MultiLevelTreeStyle.ItemTemplate"/> of the style
		/// will be used to display a leaf.
		/// </remarks>
#if !SILVERLIGHT
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
#endif
		public DataTemplateSelector LeafTemplateSelector {
			get{ return (DataTemplateSelector)GetValue(LeafTemplateSelectorProperty); }
			set{ SetValue(LeafTemplateSelectorProperty, value); }
		}




		internal static void OnGroupTemplateSelectorChanged(DependencyObject pno, DependencyPropertyChangedEventArgs e) {
			var thv = pno as HierarchyView<T>;
			if(thv != null) thv.UpdateGroupTemplate();
		}

		/// <summary>
		/// The dependency property backing the <see cref="GroupTemplateSelector"/> property.
		/// </summary>
#if !SILVERLIGHT
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
#endif
		public static readonly DependencyProperty GroupTemplateSelectorProperty 
			= DependencyProperty.Register("GroupTemplateSelector", typeof(DataTemplateSelector), typeof(HierarchyView<T>), 
			new FrameworkPropertyMetadata(new DataTemplateSelector(), OnGroupTemplateSelectorChanged));
		/// <summary>
		/// Gets or sets the template selector that selects templates for groups in the hierarchy.
		/// </summary>
		/// <remarks>
		/// If a template is selected itemTemplateSelector will be
		/// used to retrieve an item template. In comparison to to <see cref="LeafTemplateSelector"/>
		/// it is Possible to have <c>null</c> as return value.
		/// </remarks>
#if !SILVERLIGHT
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
#endif
		public DataTemplateSelector GroupTemplateSelector {
			get{ return (DataTemplateSelector)GetValue(GroupTemplateSelectorProperty); }
			set{ SetValue(GroupTemplateSelectorProperty, value); }
		}




		internal static void OnGroupTemplateChanged(DependencyObject pno, DependencyPropertyChangedEventArgs e) {
			var thv = pno as HierarchyView<T>;
			if(thv != null) thv.UpdateGroupTemplate();
		}

		/// <summary>
		/// The dependency property backing the <see cref="GroupTemplate"/> property.
		/// </summary>
#if !SILVERLIGHT
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
#endif
		public static readonly DependencyProperty GroupTemplateProperty = DependencyProperty.Register
			("GroupTemplate", typeof(DataTemplate), typeof(HierarchyView<T>), 
			new FrameworkPropertyMetadata(null, OnGroupTemplateChanged));
		/// <summary>
		/// Gets or sets the template that is used for groups in the hierarchy.
		/// </summary>
#if !SILVERLIGHT
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
#endif
		public DataTemplate GroupTemplate
		{
			get{ return (DataTemplate)GetValue(GroupTemplateProperty); }
			set{ SetValue(GroupTemplateProperty,value); }
		}


		internal class ContainerTemplateSelector : DataTemplateSelector {

			HierarchyView<T> container;
			public HierarchyView<T> MyContainer {
				get { return container; }
				set { container = value; }
			}

			public override DataTemplate SelectTemplate(object item, DependencyObject container) {
				if(this.container != null) {
					if(item is T) {
						if(this.container.Hierarchy != null) {
							if(this.container.Hierarchy.IsLeaf((T)item)) {
								if(this.container.LeafTemplate != null) return this.container.LeafTemplate;
								if(this.container.LeafTemplateSelector != null) return this.container.LeafTemplateSelector.SelectTemplate(item,container);
							} else {
								return this.container.groupItemTemplate;
							}
						}
					}
				}
				return base.SelectTemplate(item, container);
			}
		}


		internal class HierarchyConverter : IValueConverter {

			IHierarchy<T> hierarchy;
			ITreeChildProvider<T> childProvider;

			internal void SetHierarchy(IHierarchy<T> newValue) {
				hierarchy = newValue;
				childProvider = newValue == null ? null : newValue.Lookup(typeof(ITreeChildProvider<T>)) as ITreeChildProvider<T>;
			}

			public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture) {
				if(value is T) {
					T item = (T)value;
					return hierarchy.IsLeaf(item) ? null : (childProvider == null ? hierarchy.GetChildren(item) : childProvider.GetChildren(item));
				} else {
					if(value == hierarchy.Root) {
						T root = hierarchy.Root;
						return childProvider == null ? hierarchy.GetChildren(root) : childProvider.GetChildren(root);
					} else {
						return null;
					}
				}
			}

			public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture) {
				throw new System.NotSupportedException();
			}

		}
	}


	/// <summary>
	/// Provides a specialized <see cref="HierarchyView&lt;T&gt;"/> for use with graph hierarchies
	/// </summary>
	/// <remarks>
	/// This control treats the node hierarchy of graph as the <see cref="HierarchyView&lt;T&gt;.Hierarchy"/> to be used with <see cref="HierarchyView&lt;T&gt;"/>.
	/// Furthermore, this control allows for the display of the master graph hierarchy the node hierarchys
	/// derives from, if possible. This hierarchy is referenced by the <see cref="Graph"/>
	/// property.
	/// </remarks>
	[Obfuscation(ApplyToMembers=false, Exclude=true, StripAfterObfuscation=false)]
	public class NodeHierarchyView : HierarchyView<INode>
	{
		static NodeHierarchyView(){
			System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(NodeHierarchyView),new System.Windows.FrameworkPropertyMetadata(typeof(NodeHierarchyView)));
		}

		/// <summary>
		/// The dependency property backing the <see cref="Graph"/> property.
		/// </summary>
#if !SILVERLIGHT
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
#endif
		public static readonly DependencyProperty GraphProperty = DependencyProperty.Register("Graph", typeof(IGraph), typeof(NodeHierarchyView), new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.None,GraphChangedHandler));
		/// <summary>
		/// Gets or sets the graph the node hierarchy is derived from.
		/// </summary>
#if !SILVERLIGHT
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
#endif
		public IGraph Graph{
			get{ return GetValue(GraphProperty) as IGraph; }
			set{ SetValue(GraphProperty,value); }
		}


		/// <summary>
		/// The dependency property backing the <see cref="ShowMasterHierarchy"/> property.
		/// </summary>
#if !SILVERLIGHT
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
#endif
		public static readonly DependencyProperty ShowMasterHierarchyProperty = DependencyProperty.Register("ShowMasterHierarchy", typeof(bool), typeof(NodeHierarchyView), new FrameworkPropertyMetadata(true,FrameworkPropertyMetadataOptions.None,ShowMasterHierarchyChangedHandler));
		/// <summary>
		/// Determines whether to display the master hierarchy of the current <see cref="Graph"/>.
		/// </summary>
		/// <remarks>
		/// If the <see cref="Graph"/> is a master or an induced subgraph this property
		/// control whether to display the hierarchy of the master graph of the graph itself.
		/// </remarks>
#if !SILVERLIGHT
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
#endif
		public bool ShowMasterHierarchy{
			get{ return (bool)GetValue(ShowMasterHierarchyProperty); }
			set{ SetValue(ShowMasterHierarchyProperty,value); }
		}

		static void GraphChangedHandler(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			NodeHierarchyView target = sender as NodeHierarchyView;
			if(target != null) target.UpdateValues(e);
		}

		static void ShowMasterHierarchyChangedHandler(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			NodeHierarchyView target = sender as NodeHierarchyView;
			if(target != null) target.UpdateValues();
		}

		void UpdateValues(DependencyPropertyChangedEventArgs e){
			IGraph graph = e.NewValue as IGraph;
			Configure(graph);
		}

		GraphWeakReference graphReference;
		IGraph listenedGraph;

		private void Configure(IGraph graph){
			if(graph != null){
				Support.LookupChain lookupChain = graph.Lookup(typeof(Support.LookupChain)) as Support.LookupChain;
				if(lookupChain != null && (graphReference == null || listenedGraph != graph)){
					graphReference = new GraphWeakReference(lookupChain, this, graph);
				}
				listenedGraph = graph;
				IFoldingView foldingView = 
					Support.Extensions.LookupExtensions.Get<IFoldingView>(graph);
				if(foldingView != null && ShowMasterHierarchy) {
					graph = foldingView.Manager.MasterGraph;
				}
				IHierarchy<INode> nodeHierarchy = graph.Lookup(typeof(IHierarchy<INode>)) as IHierarchy<INode>;
				if(nodeHierarchy != null){
					Hierarchy = nodeHierarchy;
				}else{
					Hierarchy = null;
				}
			}else{
				listenedGraph = null;
				Hierarchy = null;
			}
		}

		private void UpdateValues(){
			if(Graph != null) Configure(Graph);
		}

		private class GraphWeakReference : WeakReference
		{
			public GraphWeakReference(Support.LookupChain lookupChain, NodeHierarchyView target, IGraph graph) : base(target)
			{
				this.graph = graph;
				lookupChain.PropertyChanged += this.handler;
			}

			readonly IGraph graph;

			void handler(object sender, System.ComponentModel.PropertyChangedEventArgs args){
				NodeHierarchyView target = Target as NodeHierarchyView;
				if(target != null)
				{
					if(target.Graph == graph && target.graphReference == this)
					{
						target.UpdateValues();
						return;
					}
				}
				((Support.LookupChain)sender).PropertyChanged -= handler;
			}
		}
	}
}

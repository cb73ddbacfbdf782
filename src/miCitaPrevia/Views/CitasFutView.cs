/*
 * Builds the upcoming-appointments page in code: a navigation bar with a back button, the user's
 * name and code, an empty-state message, a pull-to-refresh list and a loading overlay, all bound
 * by property path to the BindingContext. Light and dark colors come from ThemeBinding.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using miCitaPrevia.Converters;
using miCitaPrevia.Helpers;
using miCitaPrevia.Resx;
using miCitaPrevia.ViewModels;
using miCitaPrevia.UserControls;

namespace miCitaPrevia.Views
{
    public partial class CitasFutView : ContentPage
    {
		AbsoluteLayout MainLayout;
		CollectionView CollectionList;

		public CitasFutView()
        {            
			InitializeComponent();          
		}

		void InitializeComponent()
		{
			var appResources = Application.Current.Resources;

			SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.LargeTitleDisplayProperty, Xamarin.Forms.PlatformConfiguration.iOSSpecific.LargeTitleDisplayMode.Always);
			NavigationPage.SetHasNavigationBar(this, false);
			Title = AppResources.servNext;

			var converters = new ResourceDictionary();
			converters.Add("ColorTipoCitaConverter", new ColorTipoCitaConverter());
			converters.Add("LugarCitaConverter", new LugarCitaConverter());
			converters.Add("ColorIsRepartoCitaConverter", new ColorIsRepartoCitaConverter());
			Resources.Add(converters);

			var labelService = new Style(typeof(Label));
			var textColor = new Setter { Property = Label.TextColorProperty };
			textColor.Value = ThemeBinding(textColor, typeof(Setter).GetProperty(nameof(Setter.Value)), appResources["blue10L"], appResources["blue10D"]);
			labelService.Setters.Add(textColor);
			Resources.Add("LabelService", labelService);

			MainLayout = new AbsoluteLayout();
			AutomationProperties.SetIsInAccessibleTree(MainLayout, false);

			var fullScreenGrid = new Grid();
			AbsoluteLayout.SetLayoutBounds(fullScreenGrid, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(fullScreenGrid, AbsoluteLayoutFlags.All);
			fullScreenGrid.Style = (Style)appResources["GridFullScreen"];

			var navigationBar = new Grid { Style = (Style)appResources["NavigationBarGrid"] };
			navigationBar.Children.Add(new Label { Text = AppResources.servNext, Style = (Style)appResources["NavBarTitle"] });

			var leftOptions = new StackLayout { Style = (Style)appResources["NavBarLeftOptions"] };
			var closeButton = new Button { Style = (Style)appResources["ButtonNavBarIconFont"], Text = "\uF0A8" };
			closeButton.SetBinding(Button.CommandProperty, "CloseCommand");
			AutomationProperties.SetIsInAccessibleTree(closeButton, true);
			AutomationProperties.SetName(closeButton, AppResources.atras);
			leftOptions.Children.Add(closeButton);
			navigationBar.Children.Add(leftOptions);

			navigationBar.Children.Add(new Frame { Style = (Style)appResources["FrameTopCorner"] });
			fullScreenGrid.Children.Add(navigationBar);

			var mainView = new Grid { Style = (Style)appResources["ViewMain"] };

			var content = new StackLayout { Margin = new Thickness(10, 0, 10, 0), Spacing = 0 };
			content.SetBinding(VisualElement.BackgroundColorProperty, ThemeBinding(content, VisualElement.BackgroundColorProperty, appResources["backgroundLightSpecialViews"], appResources["backgroundDark"]));

			var nameLabel = new Label();
			nameLabel.SetBinding(Label.TextProperty, "UserData.datos.Nombre");
			nameLabel.SetDynamicResource(VisualElement.StyleProperty, "TitleStyleSCS");
			nameLabel.HorizontalOptions = LayoutOptions.Start;
			content.Children.Add(nameLabel);

			var codeLabel = new Label();
			codeLabel.SetBinding(Label.TextProperty, "UserData.datos.Codigo");
			codeLabel.SetDynamicResource(VisualElement.StyleProperty, "SubtitleStyleSCS");
			codeLabel.HorizontalOptions = LayoutOptions.Start;
			codeLabel.Margin = new Thickness(0, 0, 0, 10);
			content.Children.Add(codeLabel);

			var emptyState = new StackLayout { HorizontalOptions = LayoutOptions.Center, Orientation = StackOrientation.Vertical };
			emptyState.SetBinding(VisualElement.IsVisibleProperty, "NoHayCitas");
			emptyState.Margin = new Thickness(0, 40, 0, 0);
			emptyState.Children.Add(new Label
			{
				Text = "\uF075",
				FontSize = 48,
				FontFamily = "FaLight-300",
				HorizontalOptions = LayoutOptions.Center,
				Margin = new Thickness(30, 0, 30, 0)
			});
			var emptyText = new Label { Text = AppResources.CitasVI };
			emptyText.SetDynamicResource(VisualElement.StyleProperty, "SubtitleStyleSCS");
			emptyState.Children.Add(emptyText);
			content.Children.Add(emptyState);

			var refreshView = new RefreshView();
			refreshView.SetBinding(RefreshView.CommandProperty, "GetCitasCommand");
			refreshView.SetBinding(RefreshView.IsRefreshingProperty, "PullIsRefreshing");

			CollectionList = new CollectionView();
			CollectionList.SetBinding(ItemsView.ItemsSourceProperty, "CitasItems");
			CollectionList.SelectionMode = SelectionMode.Single;
			CollectionList.Margin = new Thickness(10, 0, 10, 0);
			CollectionList.ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical) { VerticalItemSpacing = 10 };
			CollectionList.ItemTemplate = new DataTemplate(CreateCitaItemView);
			refreshView.Content = CollectionList;
			content.Children.Add(refreshView);

			mainView.Children.Add(content);
			fullScreenGrid.Children.Add(mainView);
			MainLayout.Children.Add(fullScreenGrid);

			var loading = new LoadingView();
			loading.SetBinding(LoadingView.EstadoProperty, "IsBusy");
			loading.SetValue(LoadingView.TitleTextProperty, AppResources.loadCitas);
			MainLayout.Children.Add(loading);

			Content = MainLayout;
		}

		static BindingBase ThemeBinding(object target, object property, object light, object dark)
		{
			var theme = new AppThemeBindingExtension { Light = light, Dark = dark };
			// The extension gets its binding target from the provider. ThemeTarget supplies the
			// target object and property.
			return ((IMarkupExtension<BindingBase>)theme).ProvideValue(new ThemeTarget(target, property));
		}

		class ThemeTarget : IServiceProvider, IProvideValueTarget
		{
			public ThemeTarget(object targetObject, object targetProperty)
			{
				TargetObject = targetObject;
				TargetProperty = targetProperty;
			}

			public object TargetObject { get; }

			public object TargetProperty { get; }

			public object GetService(Type serviceType)
			{
				// Only IProvideValueTarget is answered. Any other service request gets null.
				return serviceType == typeof(IProvideValueTarget) ? this : null;
			}
		}
	}
}

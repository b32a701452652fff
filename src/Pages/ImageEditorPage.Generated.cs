namespace CyvoBex.Pages {
  using Zenvilix.Libs.Controllers;
  using Xamarin.Forms.Xaml;
  
  [XamlFilePath("Pages/ImageEditorPage.xaml")]
  public partial class ImageEditorPage : PageBase {
    #pragma warning disable CS0169
    [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
    private PageBase ThisEditorPage;
    
    [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
    private global::Xamarin.Forms.Grid canvasTop;
    
    [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
    private global::Xamarin.Forms.Grid canvasMainViewHost;
    
    [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
    private global::Xamarin.Forms.ImageButton typeTextButton;
    
    [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
    private CustomEditor textEditor;
    
    [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
    private global::Xamarin.Forms.ImageButton btnSize0;
    
    [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
    private global::Xamarin.Forms.ImageButton btnSize1;
    
    [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
    private global::Xamarin.Forms.ImageButton btnSize2;
    
    [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
    private global::Xamarin.Forms.ImageButton btnSize3;

    [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
    private global::Xamarin.Forms.ImageButton btnSize4;

    #pragma warning restore CS0169
    
    private void __InitComponentRuntime() {
      global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::CyvoBex.Pages.ImageEditorPage));
      ThisEditorPage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Zenvilix.Libs.Controllers.PageBase>(this, "ThisEditorPage");
      canvasTop = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "canvasTop");
      canvasMainViewHost = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "canvasMainViewHost");
      typeTextButton = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "typeTextButton");
      textEditor = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Zenvilix.Libs.Controllers.CustomEditor>(this, "textEditor");
      btnSize0 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "btnSize0");
      btnSize1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "btnSize1");
      btnSize2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "btnSize2");
      btnSize3 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "btnSize3");
      btnSize4 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "btnSize4");
    }

    private object CreatePaintColorItem() {
      var colorButton = new global::Xamarin.Forms.Button {
        Padding = new global::Xamarin.Forms.Thickness(0),
        FontSize = 1,
        Margin = new global::Xamarin.Forms.Thickness(0),
        BorderColor = global::Xamarin.Forms.Color.Transparent,
        BorderWidth = 1,
        VerticalOptions = global::Xamarin.Forms.LayoutOptions.Start,
        HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Start,
        CornerRadius = 15,
        HeightRequest = 30,
        WidthRequest = 30
      };
      colorButton.SetBinding(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, ".");
      colorButton.SetBinding(global::Xamarin.Forms.Button.CommandProperty, new global::Xamarin.Forms.Binding("BindingContext.SelectItemCommand", source: ThisEditorPage));
      colorButton.SetBinding(global::Xamarin.Forms.Button.CommandParameterProperty, ".");

      var itemLayout = new global::Xamarin.Forms.StackLayout {
        HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Start,
        VerticalOptions = global::Xamarin.Forms.LayoutOptions.Start,
        HeightRequest = 30,
        WidthRequest = 30,
        Margin = new global::Xamarin.Forms.Thickness(0),
        Padding = new global::Xamarin.Forms.Thickness(0),
        Spacing = 0
      };
      itemLayout.Children.Add(colorButton);
      return itemLayout;
    }

    private object CreateTextColorItem() {
      var colorButton = new global::Xamarin.Forms.Button {
        Padding = new global::Xamarin.Forms.Thickness(0),
        FontSize = 1,
        Margin = new global::Xamarin.Forms.Thickness(0),
        BorderColor = global::Xamarin.Forms.Color.Transparent,
        BorderWidth = 1,
        VerticalOptions = global::Xamarin.Forms.LayoutOptions.Start,
        HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Start,
        CornerRadius = 15,
        HeightRequest = 30,
        WidthRequest = 30
      };
      colorButton.SetBinding(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, ".");
      colorButton.SetBinding(global::Xamarin.Forms.Button.CommandProperty, new global::Xamarin.Forms.Binding("BindingContext.SelectItemCommand", source: ThisEditorPage));
      colorButton.SetBinding(global::Xamarin.Forms.Button.CommandParameterProperty, ".");

      var itemLayout = new global::Xamarin.Forms.StackLayout {
        HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Start,
        VerticalOptions = global::Xamarin.Forms.LayoutOptions.Start,
        HeightRequest = 30,
        WidthRequest = 30,
        Margin = new global::Xamarin.Forms.Thickness(0),
        Padding = new global::Xamarin.Forms.Thickness(0),
        Spacing = 0
      };
      itemLayout.Children.Add(colorButton);
      return itemLayout;
    }
  }
}

// Stand-in for the Syncfusion.SfTabView.XForms namespace: Views/AppMenuView.xaml.cs imports it
// and uses nothing from it, so it holds only this marker.
namespace Syncfusion.SfTabView.XForms
{
    internal static class NamespaceMarker
    {
    }
}

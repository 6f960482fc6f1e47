/*
 * A tab strip contract; SPCustomTab implements Height explicitly by forwarding it to its own
 * Control.Height.
 */
namespace CalnoLia.Interfaces
{
    public interface ITabCtl
    {
        int Height { get; set; }
        int SelectedIndex { get; set; }
    }
}

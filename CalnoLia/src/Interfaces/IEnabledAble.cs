/*
 * A minimal enable/disable contract, which IInputPnl extends by adding its bounds.
 */
namespace CalnoLia.Interfaces
{
    public interface IEnabledAble
    {
        bool Enabled { get; set; }
    }
}

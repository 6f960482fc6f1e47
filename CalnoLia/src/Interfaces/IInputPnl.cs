/*
 * An input panel contract with a read-only Bounds rectangle and Enabled inherited from
 * IEnabledAble.
 */
using System.Drawing;

namespace CalnoLia.Interfaces
{
    public interface IInputPnl : IEnabledAble
    {
        Rectangle Bounds { get; }
    }
}

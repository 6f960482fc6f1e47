/*
 * Console entry point that ignores its arguments and calls FenneTia.Engine.Uninstall.
 */
namespace Uninstall
{
    class Program
    {
        static void Main(string[] args)
        {
            FenneTia.Engine.Uninstall();
        }
    }
}

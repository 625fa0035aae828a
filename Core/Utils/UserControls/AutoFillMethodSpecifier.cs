/*
 * Pairs an autofill delegate with a NewOnly flag. Both are freely settable.
 */
using ObneNex.Interfaces;

namespace Core.Utils.UserControls
{
    public class AutoFillMethodSpecifier
    {
        public AutoFillMethodDelegate FillMethod { get; set; }
        public bool NewOnly { get; set; }
    }
}

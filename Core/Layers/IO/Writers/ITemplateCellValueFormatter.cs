/*
 * Converts a raw value into the object that is written out.
 */
namespace Core.Layers.IO.Writers
{
    internal interface ITemplateCellValueFormatter
    {
        object Format(object value);
    }
}

/*
 * Enumerates fourteen kinds of attribute value; with no explicit numbers, String is 0 and each
 * later member is one higher.
 */
using System;

namespace Core.Utils.Types
{
    public enum AttributeType
    {
        String,
        Text,
        Int,
        Float,
        Enum,
        Date,
        Attachments,
        Icon,
        Snapshot,
        Hyperlink,
        CheckBox,
        LengthMeasurement,
        AreaMeasurement,
        HeightMeasurement,
    }
}

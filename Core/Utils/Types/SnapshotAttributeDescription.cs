/*
 * Subclasses AttributeDescription only to attach System.ComponentModel Browsable and Description
 * attributes to two inherited properties, so that a property grid shows them with help text. Each
 * getter and setter forwards straight to the base.
 */
using System.ComponentModel;


namespace Core.Utils.Types
{
    public class SnapshotAttributeDescription : AttributeDescription
    {
        [Browsable(true),
        Description("Specifies the filename of created snapshots. It is possible to include values of other fields in the filename." +
        "To do so, include the desired field’s name surrounded by curly braces. For example: 'Snapshot_feature_{id}.jpeg'" +
        "This value of SnapshotFileNameFormat specifies that the filename of a snapshot created for the feature whose 'id' field is 45, becomes 'Snapshot_feature_45.jpeg'.")]
        public override string SnapshotFileNameFormat
        {
            get
            {
                return base.SnapshotFileNameFormat;
            }
            set
            {
                base.SnapshotFileNameFormat = value;
            }
        }

        /// <summary>
        /// Same pass-through as the filename format; the attributes are the only change.
        /// </summary>
        [Browsable(true),
        Description("Sets the type of snapshot.")]
        public override SnapShotType SnapShotType
        {
            get
            {
                return base.SnapShotType;
            }
            set
            {
                base.SnapShotType = value;
            }
        }

    }
}

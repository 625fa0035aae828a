using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Core.Visualizers.FrameFeed.Formats
{
    /// <summary>
    /// A payload of text lines; as bytes each line is its ASCII encoding.
    /// </summary>
    public class TextPayload : IPayload
    {
        private readonly List<string> _lines;

        public TextPayload(IEnumerable<string> lines)
        {
            _lines = lines.ToList();
        }

        public List<string> AsString()
        {
            return _lines.ToList();
        }

        public List<byte[]> AsBytes()
        {
            return _lines.Select(l => Encoding.ASCII.GetBytes(l)).ToList();
        }
    }
}

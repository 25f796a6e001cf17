// Stand-in for Aspose.Words: a flat document model (text runs, paragraph breaks, fields, shapes)
// with only the members this library calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Words.Loading;
using Aspose.Words.Saving;

namespace Aspose.Words
{
    public enum LoadFormat { Auto, Rtf, Html, Mhtml }

    public enum SaveFormat { Mhtml, Png }

    public enum NodeType { Run, ParagraphBreak, FieldStart, FieldSeparator, FieldEnd, Shape }

    /// <summary>
    /// One item of the flat model. A field is FieldStart, its code as runs, FieldSeparator, its
    /// result, FieldEnd; a field without result has no separator.
    /// </summary>
    public class Node
    {
        internal Node(NodeType nodeType, string text = null)
        {
            NodeType = nodeType;
            Text = text;
        }

        public NodeType NodeType { get; }

        internal string Text { get; }
    }

    public class NodeCollection : IEnumerable
    {
        internal NodeCollection(IEnumerable<Node> nodes) => m_nodes = nodes.ToList();

        public IEnumerator GetEnumerator() => m_nodes.GetEnumerator();

        private readonly List<Node> m_nodes;
    }

    public class Document
    {
        public Document(Stream stream) : this(stream, new LoadOptions())
        {
        }

        /// <summary>
        /// Reads the stream from its current position to its end. Input that is not of the format
        /// asked throws.
        /// </summary>
        public Document(Stream stream, LoadOptions loadOptions)
        {
            MemoryStream buffer = new MemoryStream();
            stream.CopyTo(buffer);
            byte[] data = buffer.ToArray();

            LoadFormat format = loadOptions.LoadFormat;
            if (format == LoadFormat.Auto)
            {
                string head = Encoding.ASCII.GetString(data, 0, Math.Min(data.Length, 20));
                format = head.StartsWith("{\\rtf") ? LoadFormat.Rtf
                    : head.StartsWith("MIME-Version:", StringComparison.OrdinalIgnoreCase) ? LoadFormat.Mhtml
                    : LoadFormat.Html;
            }
            m_nodes = format == LoadFormat.Rtf
                ? RtfFormat.Read(data)
                : HtmlFormat.Read(data, loadOptions.Encoding, format == LoadFormat.Mhtml);
            OriginalLoadFormat = format;
        }

        public LoadFormat OriginalLoadFormat { get; }

        /// <summary>
        /// The model is flat, so a deep search and a shallow one give the same nodes.
        /// </summary>
        public NodeCollection GetChildNodes(NodeType nodeType, bool isDeep) =>
            new NodeCollection(m_nodes.Where(n => n.NodeType == nodeType));

        /// <summary>
        /// Replaces each field by its result.
        /// </summary>
        public void UnlinkFields() => m_nodes = WithoutFields(m_nodes).ToList();

        public void Save(Stream stream, SaveFormat saveFormat)
        {
            if (saveFormat != SaveFormat.Mhtml)
            {
                throw new NotSupportedException($"Saving a document as {saveFormat}.");
            }
            HtmlFormat.WriteMhtml(m_nodes, stream);
        }

        public void Save(Stream stream, RtfSaveOptions saveOptions) => RtfFormat.Write(m_nodes, stream);

        /// <summary>
        /// The nodes outside every field code, without the field marks.
        /// </summary>
        internal static IEnumerable<Node> WithoutFields(IEnumerable<Node> nodes)
        {
            // One entry per open field: true while in its code.
            Stack<bool> inCode = new Stack<bool>();
            foreach (Node node in nodes)
            {
                switch (node.NodeType)
                {
                    case NodeType.FieldStart:
                        inCode.Push(true);
                        break;
                    case NodeType.FieldSeparator:
                        inCode.Pop();
                        inCode.Push(false);
                        break;
                    case NodeType.FieldEnd:
                        inCode.Pop();
                        break;
                    default:
                        if (!inCode.Contains(true))
                        {
                            yield return node;
                        }
                        break;
                }
            }
        }

        private List<Node> m_nodes;
    }
}

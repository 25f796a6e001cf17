// Stand-in for Aspose.Words: reads HTML through HtmlAgilityPack, and writes and reads its own
// one-part MHTML (a MIME header, then HTML with pictures as data: URIs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Words.Drawing;
using HtmlAgilityPack;

namespace Aspose.Words
{
    internal class HtmlFormat
    {
        /// <summary>
        /// Reads text, paragraphs, links as HYPERLINK fields and data: URI pictures; head, script
        /// and style are skipped. Text without tags is the text of the body. A given encoding wins,
        /// else a byte order mark, else the charset that a meta tag declares, else UTF-8.
        /// </summary>
        internal static List<Node> Read(byte[] data, Encoding encoding, bool isMhtml)
        {
            string html = new StreamReader(new MemoryStream(data),
                encoding ?? new HtmlDocument().DetectEncodingHtml(Encoding.GetEncoding(28591).GetString(data)) ?? Encoding.UTF8,
                encoding == null).ReadToEnd();
            if (isMhtml)
            {
                Match header = Regex.Match(html, @"^MIME-Version:.*?\r?\n\r?\n", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                if (!header.Success)
                {
                    throw new FormatException("The input is not MHTML.");
                }
                html = html.Substring(header.Length);
            }
            HtmlDocument document = new HtmlDocument();
            document.LoadHtml(html);
            HtmlFormat reader = new HtmlFormat();
            reader.ReadChildren(document.DocumentNode);
            return reader.m_nodes;
        }

        /// <summary>
        /// Writes each field as its result, and spaces and tabs as character references, which
        /// reading does not collapse. Text after the last paragraph break stays outside any p.
        /// </summary>
        internal static void WriteMhtml(IEnumerable<Node> nodes, Stream stream)
        {
            // Aspose.Words writes MHTML as several MIME parts, with each picture as its own part
            // and hyperlinks as links. This stub writes one text/html part with pictures as data:
            // URIs, and keeps only the result text of each field.
            StringBuilder html = new StringBuilder("MIME-Version: 1.0\r\nContent-Type: text/html; charset=\"utf-8\"\r\n\r\n<html><body>");
            StringBuilder paragraph = new StringBuilder();
            foreach (Node node in Document.WithoutFields(nodes))
            {
                if (node is Shape shape)
                {
                    paragraph.Append($"<img src=\"data:image/{(shape.ImageData.IsJpeg ? "jpeg" : "png")};base64,")
                        .Append(Convert.ToBase64String(shape.ImageData.ImageBytes)).Append("\">");
                }
                else if (node.NodeType == NodeType.Run)
                {
                    paragraph.Append(Regex.Replace(WebUtility.HtmlEncode(node.Text), "[ \t]", m => $"&#{(int) m.Value[0]};").Replace("\v", "<br>"));
                }
                else
                {
                    html.Append("<p>").Append(paragraph).Append("</p>\r\n");
                    paragraph.Clear();
                }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(html.Append(paragraph).Append("</body></html>").ToString());
            stream.Write(bytes, 0, bytes.Length);
        }

        private void ReadChildren(HtmlNode parent)
        {
            foreach (HtmlNode node in parent.ChildNodes)
            {
                if (node.NodeType == HtmlNodeType.Text)
                {
                    string text = Regex.Replace(((HtmlTextNode) node).Text, @"\s+", " ");
                    AddText(HtmlEntity.DeEntitize(IsParagraphStart() ? text.TrimStart() : text));
                }
                else if (node.NodeType == HtmlNodeType.Element)
                {
                    ReadElement(node);
                }
            }
        }

        private void ReadElement(HtmlNode element)
        {
            string href = element.GetAttributeValue("href", null);
            Match dataUri = Regex.Match(element.GetAttributeValue("src", ""), @"^data:image/(png|jpe?g);base64,(.*)$",
                                        RegexOptions.Singleline | RegexOptions.IgnoreCase);
            switch (element.Name)
            {
                case "head":
                case "script":
                case "style":
                    break;
                case "br":
                    m_nodes.Add(new Node(NodeType.Run, "\v"));
                    break;
                case "img":
                    // An img whose src is not a PNG or JPEG data: URI gives no node in this stub,
                    // whereas Aspose.Words also loads pictures from linked files and URLs.
                    if (dataUri.Success)
                    {
                        m_nodes.Add(new Shape(Convert.FromBase64String(dataUri.Groups[2].Value)));
                    }
                    break;
                case "a" when href != null:
                    m_nodes.Add(new Node(NodeType.FieldStart));
                    m_nodes.Add(new Node(NodeType.Run, $"HYPERLINK \"{HtmlEntity.DeEntitize(href)}\""));
                    m_nodes.Add(new Node(NodeType.FieldSeparator));
                    ReadChildren(element);
                    m_nodes.Add(new Node(NodeType.FieldEnd));
                    break;
                default:
                    // Other elements add only their text and paragraph breaks here, so lists,
                    // tables and character formatting are lost, unlike Aspose.Words, which keeps
                    // them in the document.
                    bool isBlock = s_blockElements.Contains(element.Name);
                    if (isBlock)
                    {
                        EndParagraph();
                    }
                    ReadChildren(element);
                    if (element.Name == "p")
                    {
                        // Even an empty p is a paragraph.
                        m_nodes.Add(new Node(NodeType.ParagraphBreak));
                    }
                    else if (isBlock)
                    {
                        EndParagraph();
                    }
                    break;
            }
        }

        private void AddText(string text)
        {
            if (text.Length > 0)
            {
                m_nodes.Add(new Node(NodeType.Run, text));
            }
        }

        private void EndParagraph()
        {
            if (!IsParagraphStart())
            {
                m_nodes.Add(new Node(NodeType.ParagraphBreak));
            }
        }

        private bool IsParagraphStart() => m_nodes.Count == 0 || m_nodes[m_nodes.Count - 1].NodeType == NodeType.ParagraphBreak;

        private static readonly HashSet<string> s_blockElements = new HashSet<string>
        {
            "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "li", "ul", "ol", "table", "tr", "blockquote", "pre"
        };

        private readonly List<Node> m_nodes = new List<Node>();
    }
}

// Stand-in for Aspose.Words: reads and writes the RTF of the flat document model.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Words.Drawing;

namespace Aspose.Words
{
    internal class RtfFormat
    {
        /// <summary>
        /// Reads text, \par, \line, \tab, \'hh (in its \ansicpg), \uN, \~, typographic characters,
        /// cells as tabs, rows, \page and \sect as paragraph breaks, fields and PNG or JPEG pictures;
        /// \info, headers, footers, {\nonshppict } and unknown {\* } destinations are skipped.
        /// </summary>
        internal static List<Node> Read(byte[] data)
        {
            if (!Encoding.ASCII.GetString(data, 0, Math.Min(data.Length, 5)).Equals("{\\rtf"))
            {
                throw new FormatException("The input is not RTF.");
            }
            return new RtfFormat().Parse(data);
        }

        internal static void Write(IEnumerable<Node> nodes, Stream stream)
        {
            // Every file is written with code page 1252, one font and no formatting, unlike
            // Aspose.Words, which writes the document's own font, colour and style tables.
            StringBuilder rtf = new StringBuilder("{\\rtf1\\ansi\\ansicpg1252\\deff0{\\fonttbl{\\f0 Times New Roman;}}\r\n");
            foreach (Node node in nodes)
            {
                switch (node.NodeType)
                {
                    case NodeType.Run:
                        foreach (char c in node.Text)
                        {
                            rtf.Append(c == '\\' || c == '{' || c == '}' ? "\\" + c
                                : c == '\t' ? "\\tab "
                                : c == '\v' ? "\\line "
                                : c > 127 ? $"\\u{(short) c}?"
                                : c.ToString());
                        }
                        break;
                    case NodeType.ParagraphBreak:
                        rtf.Append("\\par\r\n");
                        break;
                    case NodeType.FieldStart:
                        rtf.Append("{\\field{\\*\\fldinst ");
                        break;
                    case NodeType.FieldSeparator:
                        rtf.Append("}{\\fldrslt ");
                        break;
                    case NodeType.FieldEnd:
                        rtf.Append("}}");
                        break;
                    case NodeType.Shape:
                        ImageData image = ((Shape) node).ImageData;
                        rtf.Append(image.IsJpeg ? "{\\pict\\jpegblip " : "{\\pict\\pngblip ")
                           .Append(BitConverter.ToString(image.ImageBytes).Replace("-", "")).Append('}');
                        break;
                }
            }
            byte[] bytes = Encoding.ASCII.GetBytes(rtf.Append('}').ToString());
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// What a group inherits and what it opened.
        /// </summary>
        private class Group
        {
            public bool Skip;
            public int Uc = 1;
            public bool Field;
            public StringBuilder PictHex;
            public bool PictIsImage;
        }

        private List<Node> Parse(byte[] data)
        {
            Group group = new Group();
            Stack<Group> groups = new Stack<Group>();
            bool starred = false;
            int i = 0;
            while (i < data.Length)
            {
                char c = (char) data[i++];
                if (c == '{')
                {
                    groups.Push(group);
                    group = new Group {Skip = group.Skip, Uc = group.Uc};
                    m_skipChars = 0;
                }
                else if (c == '}')
                {
                    if (!group.Skip && group.PictHex != null && group.PictIsImage)
                    {
                        string hex = group.PictHex.ToString();
                        AddNode(new Shape(Enumerable.Range(0, hex.Length / 2)
                                              .Select(k => System.Convert.ToByte(hex.Substring(2 * k, 2), 16)).ToArray()));
                    }
                    if (!group.Skip && group.Field)
                    {
                        AddNode(new Node(NodeType.FieldEnd));
                    }
                    group = groups.Count > 0 ? groups.Pop() : group;
                    m_skipChars = 0;
                }
                else if (c == '\\' && i < data.Length && IsLetter(data[i]))
                {
                    int start = i;
                    while (i < data.Length && IsLetter(data[i])) i++;
                    string word = Encoding.ASCII.GetString(data, start, i - start);
                    start = i;
                    while (i < data.Length && ((data[i] >= '0' && data[i] <= '9') || (i == start && data[i] == '-'))) i++;
                    int? parameter = int.TryParse(Encoding.ASCII.GetString(data, start, i - start), out int value)
                        ? value : (int?) null;
                    if (i < data.Length && data[i] == ' ') i++;
                    ControlWord(group, word, parameter, starred);
                    starred = false;
                }
                else if (c == '\\' && i < data.Length)
                {
                    c = (char) data[i++];
                    if (c == '*')
                    {
                        starred = true;
                    }
                    else if (c == '\'' && i + 1 < data.Length)
                    {
                        byte value = System.Convert.ToByte(Encoding.ASCII.GetString(data, i, 2), 16);
                        i += 2;
                        if (!group.Skip && group.PictHex == null && !SkipChar())
                        {
                            m_bytes.Add(value);
                        }
                    }
                    else if (c == '\\' || c == '{' || c == '}')
                    {
                        AddChar(group, c);
                    }
                    else if (c == '~')
                    {
                        AddChar(group, '\u00A0');
                    }
                }
                else if (c != '\r' && c != '\n')
                {
                    if (group.PictHex != null && !group.Skip)
                    {
                        group.PictHex.Append(Uri.IsHexDigit(c) ? c.ToString() : "");
                    }
                    else if (c >= 128)
                    {
                        if (!group.Skip && !SkipChar())
                        {
                            m_bytes.Add((byte) c);
                        }
                    }
                    else
                    {
                        AddChar(group, c);
                    }
                }
            }
            FlushText();
            return m_nodes;
        }

        private void ControlWord(Group group, string word, int? parameter, bool starred)
        {
            if (group.Skip)
            {
                return;
            }
            switch (word)
            {
                case "fonttbl":
                case "colortbl":
                case "stylesheet":
                case "info":
                case "nonshppict":
                case "header":
                case "headerl":
                case "headerr":
                case "headerf":
                case "footer":
                case "footerl":
                case "footerr":
                case "footerf":
                    // Font, colour and style tables, document info, headers and footers are
                    // dropped in this stub, where Aspose.Words reads them into the document's
                    // fonts, styles, built-in properties and header and footer stories.
                    group.Skip = true;
                    break;
                case "shppict":
                case "fldinst":
                    break;
                case "ansicpg":
                    if (parameter.HasValue)
                    {
                        m_encoding = Encoding.GetEncoding(parameter.Value);
                    }
                    break;
                case "uc":
                    group.Uc = parameter ?? 1;
                    break;
                case "u":
                    m_skipChars = 0;
                    AddChar(group, (char) (parameter ?? 0));
                    m_skipChars = group.Uc;
                    break;
                case "par":
                case "row":
                case "page":
                case "sect":
                    AddNode(new Node(NodeType.ParagraphBreak));
                    break;
                case "line":
                    AddChar(group, '\v');
                    break;
                // Aspose.Words builds Table, Row and Cell nodes from \cell and \row, while this
                // stub turns a cell end into a tab and a row end into a paragraph break.
                case "tab":
                case "cell":
                    AddChar(group, '\t');
                    break;
                case "field":
                    AddNode(new Node(NodeType.FieldStart));
                    group.Field = true;
                    break;
                case "fldrslt":
                    AddNode(new Node(NodeType.FieldSeparator));
                    break;
                case "pict":
                    group.PictHex = new StringBuilder();
                    break;
                case "pngblip":
                case "jpegblip":
                    group.PictIsImage = true;
                    break;
                // Any other control word, including character formatting such as \b, has no effect
                // here, while Aspose.Words applies it to the runs it reads.
                default:
                    if (s_characters.TryGetValue(word, out char character))
                    {
                        AddChar(group, character);
                    }
                    break;
            }
            // An unknown {\* } destination is skipped whole.
            if (starred && word != "shppict" && word != "fldinst")
            {
                group.Skip = true;
            }
        }

        private static bool IsLetter(byte b) => (b >= 'a' && b <= 'z') || (b >= 'A' && b <= 'Z');

        /// <summary>
        /// True while a character stands in for the last \uN.
        /// </summary>
        private bool SkipChar() => m_skipChars > 0 && m_skipChars-- > 0;

        private void AddChar(Group group, char c)
        {
            if (!group.Skip && group.PictHex == null && !SkipChar())
            {
                FlushBytes();
                m_text.Append(c);
            }
        }

        private void AddNode(Node node)
        {
            FlushText();
            m_nodes.Add(node);
        }

        private void FlushBytes()
        {
            m_text.Append(m_encoding.GetString(m_bytes.ToArray()));
            m_bytes.Clear();
        }

        private void FlushText()
        {
            FlushBytes();
            if (m_text.Length > 0)
            {
                m_nodes.Add(new Node(NodeType.Run, m_text.ToString()));
                m_text.Clear();
            }
        }

        private static readonly Dictionary<string, char> s_characters = new Dictionary<string, char>
        {
            ["lquote"] = '\u2018', ["rquote"] = '\u2019', ["ldblquote"] = '\u201C', ["rdblquote"] = '\u201D',
            ["endash"] = '\u2013', ["emdash"] = '\u2014', ["bullet"] = '\u2022'
        };

        private readonly List<Node> m_nodes = new List<Node>();
        private readonly StringBuilder m_text = new StringBuilder();
        private readonly List<byte> m_bytes = new List<byte>();
        private Encoding m_encoding = Encoding.GetEncoding(1252);
        private int m_skipChars;
    }
}

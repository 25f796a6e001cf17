/*
 * Tests the HTML-to-RTF and RTF-to-RTF converters and the RTF picture extractor. Each test builds
 * a converter over in-memory input and output streams and runs it. It then checks the RTF text:
 * the escapes produced for special characters, which code page is honoured, and whether fields,
 * titles, headers and footers survive. It also checks when conversion is needed, the argument
 * checks, and the logging of non-RTF input through a recording logger installed as the global log
 * writer.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using Elnerex.IO.Log;
using Elnerex.IO.Utilities;
using Elnerex.IO.Utilities.Converters;

[Collection("Global")]
public class RtfConverterTests
{
    /// <summary>
    /// Sample RTF that declares code page 1253 and holds a title in its info group, an escaped
    /// byte, a Unicode escape, and a MERGEFIELD field whose shown result is Bob.
    /// </summary>
    const string FieldRtf = @"{\rtf1\ansi\ansicpg1253{\fonttbl{\f0 Arial;}}{\info{\title Hidden}}Caf\'e9 \u8364? {\field{\*\fldinst MERGEFIELD Name}{\fldrslt Bob}}\par}";

    /// <summary>
    /// The input string is supplied as UTF-8 bytes, and the output goes to a new memory stream. The
    /// encoding argument goes to the factory.
    /// </summary>
    static IFormatConverter Create(ConversionFormat format, string input, bool removeFields, Encoding encoding = null)
    {
        IFormatConverter converter = FormatConverterUtilities.CreateRTFFormatConverter(format, encoding);
        converter.Input = new MemoryStream(Encoding.UTF8.GetBytes(input));
        converter.Output = new MemoryStream();
        converter.ConversionOptions = new RTFConversionOptions { RemoveFields = removeFields };
        return converter;
    }

    /// <summary>
    /// The conversion-required check is on the helper interface, so the converter is cast to reach
    /// it.
    /// </summary>
    static bool Required(IFormatConverter converter) => ((IFormatConverterHelper)converter).IsConversionRequired();

    static string Convert(IFormatConverter converter)
    {
        converter.Convert();
        // Reads back everything written to the output stream as ASCII text.
        return Encoding.ASCII.GetString(((MemoryStream)converter.Output).ToArray());
    }

    /// <summary>
    /// Encodes a blank bitmap of the given size, so the tests work with real image bytes.
    /// </summary>
    static byte[] Picture(ImageFormat format, int width, int height)
    {
        using (var bitmap = new Bitmap(width, height))
        using (var stream = new MemoryStream())
        {
            bitmap.Save(stream, format);
            return stream.ToArray();
        }
    }

    /// <summary>
    /// Uppercase hex with no separators, the form in which the picture data is compared inside the
    /// RTF.
    /// </summary>
    static string Hex(byte[] bytes) => BitConverter.ToString(bytes).Replace("-", "");

    [Theory, InlineData(false), InlineData(true)]
    public void HtmlToRtf(bool removeFields)
    {
        byte[] png = Picture(ImageFormat.Png, 3, 2);
        IFormatConverter converter = Create(ConversionFormat.HTMLToRTF,
            $"<html><head><title>Hidden</title></head><body><p>Tom &amp; Jerry</p>\n<p><a href=\"http://x.test/\">Link</a><img src=\"data:image/png;base64,{System.Convert.ToBase64String(png)}\"></p></body></html>",
            removeFields);
        // HTML input needs conversion in both field modes.
        Assert.True(Required(converter));
        string rtf = Convert(converter);
        Assert.Contains(@"Tom & Jerry\par", rtf);
        Assert.Contains(@"{\pict\pngblip " + Hex(png) + "}", rtf);
        Assert.Contains("Link", rtf);
        // The head title is dropped from the body text.
        Assert.DoesNotContain("Hidden", rtf);
        // The anchor becomes a HYPERLINK field only when fields are kept; when they are removed,
        // only the text Link is left.
        Assert.Equal(!removeFields, rtf.Contains(@"{\field{\*\fldinst HYPERLINK ""http://x.test/""}{\fldrslt Link}}"));
        Assert.Equal(!removeFields, rtf.Contains(@"\field"));
    }

    [Theory]
    [InlineData(FieldRtf, true, true)]
    [InlineData(FieldRtf, false, false)]
    [InlineData(@"{\rtf1 Plain\par}", true, false)]
    public void RtfConversionRequired(string rtf, bool removeFields, bool expected) =>
        Assert.Equal(expected, Required(Create(ConversionFormat.RTFToRTF, rtf, removeFields)));

    [Fact]
    public void RtfToRtfRemovesFields()
    {
        string rtf = Convert(Create(ConversionFormat.RTFToRTF, FieldRtf, true));
        Assert.Contains(@"Caf\u953? \u8364? Bob\par", rtf);
        Assert.DoesNotContain(@"\field", rtf);
        Assert.DoesNotContain("MERGEFIELD", rtf);
        Assert.DoesNotContain("Hidden", rtf);
    }

    [Theory, InlineData(false), InlineData(true)]
    public void RtfKeepsCharactersAndSeparators(bool removeFields) =>
        Assert.EndsWith(@";}} don\u8217?t a\u8212?b one\u160?two \u8216?\u8220?\u8221?\u8211?\u8226?A1\tab B1\tab \par after\par P\par S}",
            Convert(Create(ConversionFormat.RTFToRTF, @"{\rtf1{\header H}{\footer F}don\rquote t a\emdash b one\~two \lquote\ldblquote\rdblquote\endash\bullet A1\cell B1\cell\row after\page P\sect S}",
                removeFields)).Replace("\r\n", " "));

    /// <summary>
    /// Tabs, line breaks, empty paragraphs and doubled spaces all survive the round trip.
    /// </summary>
    [Fact]
    public void RtfRoundTripKeepsText() =>
        Assert.EndsWith(@";}} A\tab B\line C\par \par D  E\par }",
            Convert(Create(ConversionFormat.RTFToRTF, @"{\rtf1 A\tab B\line C\par\par D  E\par}", true)).Replace("\r\n", " "));

    /// <summary>
    /// The document's own ansicpg1252 wins over the 1251 encoding passed in, so byte e9 becomes é,
    /// code 233.
    /// </summary>
    [Fact]
    public void RtfKeepsItsOwnCodePage() =>
        Assert.Contains(@"Caf\u233?", Convert(Create(ConversionFormat.RTFToRTF, @"{\rtf1\ansicpg1252 Caf\'e9}", false, Encoding.GetEncoding(1251))));

    /// <summary>
    /// Text without markup is read as an HTML body, so the newline and the space after it collapse
    /// into a single space.
    /// </summary>
    [Fact]
    public void PlainTextIsHtmlBody() =>
        Assert.EndsWith("\r\nPlain text}", Convert(Create(ConversionFormat.HTMLToRTF, "Plain\n text", false)));

    [Fact]
    public void HtmlReadsDeclaredCharset()
    {
        IFormatConverter converter = Create(ConversionFormat.HTMLToRTF, "", false);
        // The input is windows-1252 bytes, so decoding é and è correctly depends on the meta
        // charset rather than on UTF-8.
        converter.Input = new MemoryStream(Encoding.GetEncoding(1252).GetBytes("<html><head><meta charset=\"windows-1252\"></head><body><p>Café crème</p></body></html>"));
        Assert.Contains(@"Caf\u233? cr\u232?me", Convert(converter));
    }

    [Fact]
    public void ConvertWithoutStreamsThrows()
    {
        IFormatConverter converter = Create(ConversionFormat.RTFToRTF, FieldRtf, false);
        converter.Output = null;
        // Input is checked before Output, so once both are null the error names Input.
        Assert.Equal("Output", Assert.Throws<ArgumentNullException>(converter.Convert).ParamName);
        converter.Input = null;
        Assert.Equal("Input", Assert.Throws<ArgumentNullException>(converter.Convert).ParamName);
    }

    static List<MemoryStream> Extract(string rtf) =>
        ImageExtractUtilities.CreateRTFImageExtractor().ExtractImages(new MemoryStream(Encoding.ASCII.GetBytes(rtf)));

    [Fact]
    public void ExtractsRtfPictures()
    {
        // The shppict picture is taken and its nonshppict fallback skipped; the bare pict is taken
        // too. Both come back as PNG data, including the JPEG source, as the signature letters
        // show.
        string rtf = $@"{{\rtf1 A{{\*\shppict{{\pict\pngblip\picw5 {Hex(Picture(ImageFormat.Png, 5, 4))}}}}}{{\nonshppict{{\pict\pngblip {Hex(Picture(ImageFormat.Png, 9, 9))}}}}}B{{\pict\jpegblip {Hex(Picture(ImageFormat.Jpeg, 7, 3))}}}}}";
        Assert.Equal(new[] { "PNG 5x4", "PNG 7x3" }, Extract(rtf).Select(stream =>
        {
            stream.Position = 0;
            using (Image image = Image.FromStream(stream))
                return $"{Encoding.ASCII.GetString(stream.ToArray(), 1, 3)} {image.Width}x{image.Height}";
        }));
        // A document with no pictures yields an empty list.
        Assert.Empty(Extract(@"{\rtf1 None\par}"));
    }

    /// <summary>
    /// A logger that records each message, or the full text of each exception.
    /// </summary>
    class Recorder : ILogger
    {
        public readonly List<string> Messages = new List<string>();
        public void Log(string message, LogLevel? level) => Messages.Add(message);
        public void LogException(Exception exception, LogLevel? level) => Messages.Add(exception.ToString());
    }

    [Fact]
    public void NonRtfInputIsLogged()
    {
        // The log writer is global static state, so it is swapped and then restored in finally.
        // The Global collection keeps tests that share this state from running in parallel.
        ILogger saved = ClientLogManager.LogWriter;
        var recorder = new Recorder();
        ClientLogManager.LogWriter = recorder;
        try
        {
            IFormatConverter converter = Create(ConversionFormat.RTFToRTF, "<p>not rtf</p>", true);
            Assert.False(Required(converter));
            // For non-RTF input the check returns false and logs one FormatException. Convert then
            // throws, and a second message is logged.
            Assert.Contains("FormatException", Assert.Single(recorder.Messages));
            Assert.Throws<FormatException>(converter.Convert);
            Assert.Equal(2, recorder.Messages.Count);
        }
        finally
        {
            ClientLogManager.LogWriter = saved;
        }
    }
}

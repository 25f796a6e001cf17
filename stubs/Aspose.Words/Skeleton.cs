// SKELETON: compile-only, to be replaced by the real stand-in.
using System;
using System.Collections;
using System.IO;
using System.Text;
namespace Aspose.Words
{
    public enum LoadFormat { Auto, Rtf, Html, Mhtml }
    public enum SaveFormat { Rtf, Mhtml, Png }
    public enum NodeType { Shape, FieldStart }
    public class Node { }
    public class NodeCollection : IEnumerable { public IEnumerator GetEnumerator() => throw new NotImplementedException(); }
    public class Document
    {
        public Document(Stream stream) => throw new NotImplementedException();
        public Document(Stream stream, Loading.LoadOptions options) => throw new NotImplementedException();
        public LoadFormat OriginalLoadFormat => 0;
        public NodeCollection GetChildNodes(NodeType type, bool deep) => null;
        public void UnlinkFields() { }
        public void Save(Stream stream, SaveFormat format) { }
        public void Save(Stream stream, Saving.SaveOptions options) { }
    }
}
namespace Aspose.Words.Loading
{
    public class LoadOptions { public LoadFormat LoadFormat { get; set; } public Encoding Encoding { get; set; } }
}
namespace Aspose.Words.Saving
{
    public class SaveOptions { }
    public class RtfSaveOptions : SaveOptions { public bool ExportCompactSize { get; set; } public bool ExportImagesForOldReaders { get; set; } }
    public class ImageSaveOptions : SaveOptions { public ImageSaveOptions(SaveFormat f) { } public float HorizontalResolution { get; set; } public float VerticalResolution { get; set; } }
}
namespace Aspose.Words.Drawing
{
    public class Shape : Node { public bool HasImage => false; public ImageData ImageData => null; public ShapeRenderer GetShapeRenderer() => null; }
    public class ImageData { public ImageSize ImageSize => null; }
    public class ImageSize { public double HorizontalResolution => 0; public double VerticalResolution => 0; }
    public class ShapeRenderer { public void Save(Stream s, Saving.ImageSaveOptions o) { } }
}

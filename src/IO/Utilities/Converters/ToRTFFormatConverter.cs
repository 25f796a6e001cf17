using System;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Text;
using Aspose.Words;
using Aspose.Words.Loading;
using Aspose.Words.Saving;
using Elnerex.IO.Log;

namespace Elnerex.IO.Utilities.Converters
{
	/// <summary>
	/// Encapsulates functionality for converting a Microsoft Word document to a Rich Text document.
	/// </summary>
	internal class ToRTFFormatConverter : IFormatConverter, IFormatConverterHelper
	{
		#region Public Properties

		/// <summary>
		/// Format of source conversion data.
		/// </summary>
		public ConversionFormat ConversionFormat { get; }
		
		/// <summary>
		/// Return true or false to indicate if the conversion is needed.
		/// </summary>
		public bool IsConversionRequired() => GetIsConversionRequired();

		/// <summary>
		/// Input source document.
		/// </summary>
		public Stream Input
		{
			get => m_input;
			set
			{
				// A new stream drops the cached Document so it is parsed again. Assigning the same
				// stream keeps the cache even if its contents changed.
				if (m_input != value)
				{
					m_input = value;
					m_document = null;
				}
			}
		}

		/// <summary>
		/// Stream to write where the converted document is written to.
		/// </summary>
		public Stream Output
		{
			get => m_output;
			set => m_output = value;
		}

		/// <summary>
		/// Source conversion options.
		/// </summary>
		public IConversionOptions ConversionOptions { get; set; }

		/// <summary>
		/// Source document character set.
		/// </summary>
		public Encoding InputEncoding { get; }

		#endregion
		
		#region Internal Constructors
		/// <summary>
		/// Create a ToRTFFormatConverter instance that will convert from a specified format.
		/// </summary>
		internal ToRTFFormatConverter(ConversionFormat format, Encoding inputEncoding = null)
		{
			ConversionFormat = format;
			InputEncoding = inputEncoding;
		}

		#endregion
		
		#region Public Methods
		/// <summary>
		/// Convert document.
		/// </summary>
		public void Convert()
		{
			// Sanity check input and output in case the caller didn't call IsConversionRequired() prior.
			if (Input == null)
			{
				throw new ArgumentNullException(nameof(Input));
			}

			if (Output == null)
			{
				throw new ArgumentNullException(nameof(Output));
			}

			try
			{
				// Reuses the Document already parsed by IsConversionRequired, so the Input stream
				// is read only once.
				Document doc = GetDocument();
				// Null or other option types leave fields untouched.
				if (ConversionOptions is RTFConversionOptions rtfConversionOption)
				{
					if (rtfConversionOption.RemoveFields)
					{
						// In the case of RTF->RTF, need to do a round trip through an intermediate format because we can't unlink fields in-place from within the RTF.
						if (doc.OriginalLoadFormat == LoadFormat.Rtf)
						{
							// Convert RTF->MHTML.
							using (MemoryStream intermediateStream = new MemoryStream())
							{
								doc.Save(intermediateStream, SaveFormat.Mhtml);
								intermediateStream.Position = 0;
								
								// Create document from the intermediate format.
								doc = new Document(intermediateStream);
							}
						}

                        // Each field is replaced by its current result text. For non-RTF input
                        // this changes the cached document, so a later Convert on the same Input
                        // starts from the unlinked version.
                        doc.UnlinkFields();
                    }
				}
				
				// Compact output without the extra image copies for old readers keeps the RTF
				// smaller.
				RtfSaveOptions saveOptions = new RtfSaveOptions
				{
					ExportCompactSize = true,
					ExportImagesForOldReaders = false
				};
				// Output is not flushed, rewound or closed here.
				doc.Save(Output, saveOptions);
			}
			catch (OperationCanceledException)
			{
				// Propagate cancellation.
				throw;
			}
			catch (Exception e)
			{
				// Logs the exception and rethrows it, so the caller still sees the original.
				LogException(e, nameof(Convert));
				throw;
			}
		}
		#endregion
		
		#region Private Methods
		private bool GetIsConversionRequired()
		{
			bool convertDocument = false;
			// HTML always converts; RTF converts only when fields exist and RemoveFields is set;
			// any other format gives false.
			switch (ConversionFormat)
			{
				case ConversionFormat.HTMLToRTF:
					convertDocument = true;
					break;
				case ConversionFormat.RTFToRTF:
					try
					{
						// Existence of any field triggers the intermediate round trip.
						bool hasFields = GetDocument().GetChildNodes(NodeType.FieldStart, true).Cast<Node>().Any();
						convertDocument = hasFields && (ConversionOptions is RTFConversionOptions rtfConversionOption
							&& rtfConversionOption.RemoveFields);
					}
					catch (Exception e)
					{
						// A parse failure is reported as "not required". The failed parse is not
						// cached, so Convert parses again.
						LogException(e, nameof(GetIsConversionRequired));
					}
					break;
			}

			return convertDocument;
		}

		private Document GetDocument()
		{
			if (m_document == null)
			{
				m_document = new Document(Input, CreateLoadOptions());
			}

			return m_document;
		}

		private LoadOptions CreateLoadOptions()
		{
			LoadOptions loadOptions = new LoadOptions {LoadFormat = ToLoadFormat(ConversionFormat)};
			// A null encoding leaves the library's own encoding detection in place.
			if (InputEncoding != null)
			{
				loadOptions.Encoding = InputEncoding;
			}
			return loadOptions;
		}

		private void LogException(Exception e, string errorInfo)
		{
			ClientLogManager.LogExceptionAsError(e, "Exception",
			                                     $"{nameof(ToRTFFormatConverter)}.{ConversionFormat}.{errorInfo}");
		}

		private static LoadFormat ToLoadFormat(ConversionFormat format)
		{
			// Any other format falls back to auto-detection.
			LoadFormat loadFormat = LoadFormat.Auto;
			switch (format)
			{
				case ConversionFormat.HTMLToRTF:
					loadFormat = LoadFormat.Html;
					break;
				case ConversionFormat.RTFToRTF:
					loadFormat = LoadFormat.Rtf;
					break;
			}
			return loadFormat;
		}

		#endregion
		
		#region Private Attributes
		private Document m_document;
		private Stream m_input;
		private Stream m_output;
		#endregion
	}
}

using System;
using System.IO;
using System.Runtime.Serialization.Json;
using Elnerex.IO.Log;

namespace Elnerex.IO.Utilities
{
	/// <summary>
	/// Functions for serialization and deserialization of data contract.
	/// </summary>
	public static class SerializationUtilities
	{
		/// <summary>
		/// Serialize objects of the specified graph to Json format.
		/// </summary>
		/// <typeparam name="T">The type of the object to serialize.</typeparam>
		/// <param name="filePath">The file path to write the serialized data.</param>
		/// <param name="graph">The object to serialized.</param>
		/// <returns>
		/// True if the file is written, else false.
		/// </returns>
		public static bool Serialize<T>(string filePath, T graph) where T : class
		{
			// Failure is reported only through the false result and a log entry; no exception
			// leaves this method.
			bool res = true;

			Stream outStream = null;
			try
			{
				DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof (T));
				// Create truncates an existing file, so a failure during WriteObject leaves a
				// partial file behind.
				outStream = File.Open(filePath, FileMode.Create);
				serializer.WriteObject(outStream, graph);
			}
			catch (Exception e)
			{
				new LogRecord().Initialize("SerializationUtilities.Serialize<T>() exception: ").
				                Append(e.Message, true).LogError();
				res = false;
			}
			finally
			{
				// outStream is still null when File.Open itself failed.
				if (outStream != null)
				{
					outStream.Close();
				}
			}

			return res;
		}

		/// <summary>
		/// Deserialize a Json object data from the specified path.
		/// </summary>
		/// <typeparam name="T">The type of the object to deserialize.</typeparam>
		/// <param name="filePath">The file path of the json data.</param>
		/// <returns>
		/// The deserialized object if successful, else null.
		/// </returns>
		public static T Deserialize<T>(string filePath) where T : class
		{
			// A null result covers a missing file, invalid JSON and a root that does not cast to
			// T, so callers cannot tell these cases apart.
			T deserializedGraph = null;

			Stream inStream = null;
			try
			{
				DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof (T));
				inStream = File.Open(filePath, FileMode.Open);
				deserializedGraph = serializer.ReadObject(inStream) as T;
			}
			catch (Exception e)
			{
				new LogRecord().Initialize("SerializationUtilities.Deserialize<T>() exception: ").
				                Append(e.Message, true).LogError();
			}
			finally
			{
				if (inStream != null)
				{
					inStream.Close();
				}
			}

			return deserializedGraph;
		}
	}
}

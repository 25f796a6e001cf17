/*
 * Round-trips a data-contract object through a file. A failed deserialize returns null, a failed
 * serialize returns false, and each failure logs one message naming its operation. A recording
 * logger is swapped in as the global log writer to capture these messages.
 */
using System.Runtime.Serialization;
using Elnerex.IO.Log;
using static Elnerex.IO.Utilities.SerializationUtilities;

[Collection("Global")]
public class SerializationUtilitiesTests
{
    [DataContract]
    public class D { [DataMember] public string N { get; set; } }

    /// <summary>
    /// The logger is itself the list, storing messages and exception messages.
    /// </summary>
    class Recorder : List<string>, ILogger
    {
        public void Log(string message, LogLevel? level) => Add(message);
        public void LogException(Exception exception, LogLevel? level) => Add(exception.Message);
    }

    [Fact]
    public void SerializeAndDeserialize()
    {
        // A uniquely named temp directory keeps runs apart; it is deleted with its contents in
        // finally.
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        var old = ClientLogManager.LogWriter;
        var log = new Recorder();
        ClientLogManager.LogWriter = log;
        try
        {
            var f = Path.Combine(dir, "d.json");
            Assert.True(Serialize(f, new D { N = "x" }));
            Assert.Equal("x", Deserialize<D>(f).N);
            Assert.Empty(log);
            // A missing file gives null and logs once.
            Assert.Null(Deserialize<D>(Path.Combine(dir, "none.json")));
            Assert.Contains("Deserialize", Assert.Single(log));
            // Writing into a subdirectory that does not exist fails and returns false.
            Assert.False(Serialize(Path.Combine(dir, "none", "d.json"), new D()));
            Assert.Contains("Serialize", log[1]);
        }
        finally
        {
            ClientLogManager.LogWriter = old;
            Directory.Delete(dir, true);
        }
    }
}

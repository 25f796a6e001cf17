namespace Elnerex;

/// <summary>
/// Represents a value type that can be read and written atomically with guaranteed thread safety.
/// Value types supported: bool, byte, char, decimal, double, float, int, long, sbyte, short, uint, ulong, ushort
/// </summary>
[ComVisible(false)]
public class AtomicValue<T>
    where T : struct
{
    public AtomicValue() {}
    public AtomicValue(T value)
    {
        m_value = value;
    }

    public T Value
    {
        get { lock (m_lock) { return m_value; } }
        set { lock (m_lock) { m_value = value; } }
    }

    private T m_value;
    private object m_lock = new ();
}

/// <summary>
/// A wallet amount; converts to and from float.
/// </summary>
public struct SafeFloat
{
    private readonly float _value;

    public SafeFloat(float value)
    {
        _value = value;
    }

    public static implicit operator float(SafeFloat value)
    {
        return value._value;
    }

    public static implicit operator SafeFloat(float value)
    {
        return new SafeFloat(value);
    }
}

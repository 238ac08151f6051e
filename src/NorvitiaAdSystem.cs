/// <summary>
/// Empty class with no members; it declares the type only.
/// </summary>
public class NorvitiaAdSystem
{
}

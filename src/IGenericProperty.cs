/// <summary>
/// Contract exposing only a read-only propertyName string to implementers.
/// </summary>
public interface IGenericProperty
{
	string propertyName { get; }
}

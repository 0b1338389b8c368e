namespace MyClass
{
    /// <summary>
    /// A filter condition of the filter-settings window.
    /// </summary>
    public class FilterCondition
    {
    }
}

using System;


/// <summary>
/// Text filtering: FilterString returns the filtered text, and ContainIllegalString only tests the
/// text.
/// </summary>
public interface IFilterManager {
    /// <summary>
    /// Filter String Task.
    /// </summary>
    string FilterString(string text); 

    bool ContainIllegalString(string text);
}

/*
 * A property attribute that only stores a title, empty by default.
 */
using UnityEngine;

public class TestModel : PropertyAttribute
{
    public string Title;

    public TestModel(string title = "")
    {
        Title = title;
    }
}

using UnityEngine;

/// <summary> Attribute to make an array or list reorderable in the inspector. </summary>
public class ReorderableAttribute : PropertyAttribute
{
    public string header;
    public bool draggable;
    public bool displayAddButton;
    public bool displayRemoveButton;

    /// <summary>
    /// By default there is no header, and dragging, add and remove are all enabled.
    /// </summary>
    public ReorderableAttribute(string header = null, bool draggable = true, bool addButton = true, bool removeButton = true)
    {
        this.header = header;
        this.draggable = draggable;
        this.displayAddButton = addButton;
        this.displayRemoveButton = removeButton;
    }

}

using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// Class that holds information for the prebuilt state of the level.  It uses a constructor
/// to read the necessary information and store it, allowing for later construction.  
/// 
/// Does not handle buildings at this time.  The constructed gameobjects and this class can be somewhat
/// bridged to accomplish this goal.
/// </summary>
[XmlRoot("GridData")]
public class GridData
{
    public GridData() { }

    /// <summary>
    /// Constructor that centralizes the logic for reading in a grid manager into our data representation.
    /// </summary>
    /// <param name="gridManager"></param>
    public GridData(GridManager gridManager)
    {
        // Copies only the dimensions. The tile list starts empty.
        width = gridManager.width;
        height = gridManager.height;
        gridTypeChoices = new List<string>();
    }

    #region Serialized Data
    [XmlElement("width")]
    public int width { get; set; }

    [XmlElement("height")]
    public int height { get; set; }

    [XmlElement("grid")]
    public List<string> gridTypeChoices { get; set; }
    #endregion
}

using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// The cutscene texts, in CutsceneController's order: levels 4, 8, 12, then Battle Mage and Vampires Lady.
/// </summary>
[System.Serializable]
public class SceneDiscriptionsData
{
    [XmlElement(ElementName = "Description")]
    public string[] Description { get; set; }

    /// <summary>
    /// Read as MonstersInformations is: DTDs ignored, no resolver.
    /// </summary>
    public static SceneDiscriptionsData Deserialize(string text)
    {
        var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
        using (var xmlReader = XmlReader.Create(new System.IO.StringReader(text), settings))
        {
            return (SceneDiscriptionsData)new XmlSerializer(typeof(SceneDiscriptionsData)).Deserialize(xmlReader);
        }
    }
}

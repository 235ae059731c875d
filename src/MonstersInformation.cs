/*
 * Reads monster records from XML text into a list whose fields are all strings.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

[System.Serializable]
public class MonstersInformations
{
    /// <summary>
    /// Each repeated MonsterData element under the root becomes one list entry; the root name
    /// follows XmlSerializer's default, the class name.
    /// </summary>
    [XmlElement(ElementName ="MonsterData")]
    public List<MonsterData> MonsterData { get; set; }

    public static MonstersInformations Deserialize(string text)
    {
        System.IO.TextReader reader = new System.IO.StringReader(text);
        // DTDs are ignored and no resolver is set, so external references are not fetched while
        // parsing.
        var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
        var serializer = new XmlSerializer(typeof(MonstersInformations));
        using (var xmlReader = XmlReader.Create(reader, settings))
        {
            return (MonstersInformations)serializer.Deserialize(xmlReader);
        }
    }
}

[System.Serializable]
public class MonsterData
{
    /// <summary>
    /// Every field, numbers included, is kept as a string and shown as is.
    /// </summary>
    public string Name { get; set; }
    public string Health { get; set; }
    public string Defence { get; set; }
    public string Attack { get; set; }
    public string Gold { get; set; }
    public string Experience { get; set; }
    public string Description { get; set; }
}

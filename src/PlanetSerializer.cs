/*
 * Saves a planet's cases to an XML file and loads a level back onto a Cube. SaveData snapshots the
 * planet as PlanetData, serializes it to a UTF-8 string and writes it under the Resources folder,
 * replacing any existing file. LoadLevel reads the XML, through Resources.Load in the Game scene
 * or from disk elsewhere, rewrites each case's type, number and island visuals, then initialises
 * and checks the planet.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;

public class PlanetSerializer
{
    private string _FileLocation;
    private string _data;

    protected Planet mPlanet;
    
    public PlanetSerializer(Planet aPlanet)
    {
        // All file reads and writes are relative to the Resources folder under
        // Application.dataPath.
        _FileLocation = Path.Combine(Application.dataPath, "Resources");
        mPlanet = aPlanet;
    }

    public void SaveData(string filename)
    {
        PlanetData data = new PlanetData(mPlanet);

        // _data carries the XML text from here into CreateXML.
        _data = SerializeObject(data);
        CreateXML(filename);
    }

    string SerializeObject(object pObject)
    {
        string XmlizedString = null;
        MemoryStream memoryStream = new MemoryStream();
        // The serializer is built for PlanetData, so pObject must be a PlanetData.
        XmlSerializer xs = new XmlSerializer(typeof(PlanetData));
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
        xs.Serialize(xmlTextWriter, pObject);
        memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
        // The written bytes are decoded back into a string, which CreateXML then writes out.
        XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
        return XmlizedString;
    }

    string UTF8ByteArrayToString(byte[] characters)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        string constructedString = encoding.GetString(characters);
        return constructedString;
    }

    byte[] StringToUTF8ByteArray(string pXmlString)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        byte[] byteArray = encoding.GetBytes(pXmlString);
        return byteArray;
    }


    /// <summary>
    /// An existing file is deleted before a new text file is created, so each save replaces the
    /// file.
    /// </summary>
    void CreateXML(string filename)
    {
        StreamWriter writer;
        FileInfo t = new FileInfo(Path.Combine(_FileLocation, filename));
        if (!t.Exists)
        {
            writer = t.CreateText();
        }
        else
        {
            File.Delete(Path.Combine(_FileLocation, filename));
            writer = t.CreateText();
        }
        writer.Write(_data);
        writer.Close();
        Debug.Log("File written.");
    }

    /// <summary>
    /// Only stores the file's text in _data.
    /// </summary>
    void LoadXML(string filename)
    {
        StreamReader r = File.OpenText(Path.Combine(_FileLocation, filename));
        string _info = r.ReadToEnd();
        r.Close();

        _data = _info;

        Debug.Log("File Read");

    }

    object DeserializeObject(string pXmlizedString)
    {
        XmlSerializer xs = new XmlSerializer(typeof(PlanetData));
        MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
        return xs.Deserialize(memoryStream);
    }

    /// <summary>
    /// filename carries no extension: Resources.Load takes asset paths without one, and the disk
    /// branch appends .xml itself.
    /// </summary>
    public void LoadLevel(string filename, Cube aPlanet, bool isTutorial)
    {
        PlanetData data;

        // The Game scene reads the level from packaged resources; other scenes open the .xml file
        // in the Resources folder on disk.
        if (GameSettings.settings["SceneType"] == "Game")
        {
            TextAsset load = Resources.Load(filename) as TextAsset;
            data = (PlanetData)DeserializeObject(load.text);
            Debug.Log("Using Resources.Load to load a level, filename" + filename);
        }
        else
        {
            StreamReader r = File.OpenText(Path.Combine(_FileLocation, filename + ".xml"));
            string _info = r.ReadToEnd();
            r.Close();
            data = (PlanetData)DeserializeObject(_info);
            Debug.Log("Using File.OpenText to load a level filename:" + filename);
        }




        if (data != null)
        {
            // Cases are read in the same i, j, face order PlanetData wrote them, so lCptCase
            // equals (i*size + j)*6 + k.
            int lCptCase = 0;
            for (int i = 0; i < data._iData.mSize; i++)
            {
                for (int j = 0; j < data._iData.mSize; j++)
                {
                    for (int k = 0; k < 6; k++)
                    {
                        switch (data._iData.mCases[lCptCase].mCaseType)
                        {
                            // A numbered case gets the saved number as a red label; an existing
                            // label is deleted first so only one remains.
                            case (int)CaseType.ISLE_WITH_NUMBER:
                                switch (aPlanet.tabFace[k].tabCase[i, j].mType)
                                {
                                    case CaseType.WATER:
                                    case CaseType.ISLE:
                                        aPlanet.tabFace[k].tabCase[i, j].mNumber = data._iData.mCases[lCptCase].mNumber;
                                        aPlanet.tabFace[k].tabCase[i, j].CreateNumber("" + data._iData.mCases[lCptCase].mNumber, Color.red);
                                        break;

                                    case CaseType.ISLE_WITH_NUMBER:
                                        aPlanet.tabFace[k].tabCase[i, j].DeleteNumber();
                                        aPlanet.tabFace[k].tabCase[i, j].mNumber = data._iData.mCases[lCptCase].mNumber;
                                        aPlanet.tabFace[k].tabCase[i, j].CreateNumber("" + data._iData.mCases[lCptCase].mNumber, Color.red);
                                        break;
                                    default:
                                        break;
                                }
                                aPlanet.tabFace[k].tabCase[i, j].mType = CaseType.ISLE_WITH_NUMBER;
                                break;

                            case (int)CaseType.ISLE:
                                // Tutorial levels show saved islands as islands; other levels turn
                                // them into water, leaving only the numbered cases for the player.
                                if (isTutorial)
                                {
                                    switch (aPlanet.tabFace[k].tabCase[i, j].mType)
                                    {
                                        case CaseType.WATER:
                                            // CreateIslandGenerate is called whenever a case
                                            // changes between water and island, and a numbered
                                            // case loses its label first.
                                            aPlanet.tabFace[k].tabCase[i, j].CreateIslandGenerate();
                                            break;

                                        case CaseType.ISLE:
                                            break;
                                        case CaseType.ISLE_WITH_NUMBER:
                                            aPlanet.tabFace[k].tabCase[i, j].DeleteNumber();
                                            break;
                                        default:
                                            break;
                                    }
                                    aPlanet.tabFace[k].tabCase[i, j].mType = CaseType.ISLE;
                                }
                                else
                                {
                                    switch (aPlanet.tabFace[k].tabCase[i, j].mType)
                                    {
                                        case CaseType.WATER:
                                            break;

                                        case CaseType.ISLE:
                                            aPlanet.tabFace[k].tabCase[i, j].CreateIslandGenerate();
                                            break;

                                        case CaseType.ISLE_WITH_NUMBER:
                                            aPlanet.tabFace[k].tabCase[i, j].DeleteNumber();
                                            aPlanet.tabFace[k].tabCase[i, j].CreateIslandGenerate();
                                            break;
                                        default:
                                            break;
                                    }
                                    aPlanet.tabFace[k].tabCase[i, j].mType = CaseType.WATER;
                                }
                                break;
                            // Saved water resets the case to water, undoing any island visuals.
                            case (int)CaseType.WATER:
                                switch (aPlanet.tabFace[k].tabCase[i, j].mType)
                                {
                                    case CaseType.WATER:
                                        break;

                                    case CaseType.ISLE:
                                        aPlanet.tabFace[k].tabCase[i, j].CreateIslandGenerate();
                                        break;

                                    case CaseType.ISLE_WITH_NUMBER:
                                        aPlanet.tabFace[k].tabCase[i, j].DeleteNumber();
                                        aPlanet.tabFace[k].tabCase[i, j].CreateIslandGenerate();
                                        break;
                                    default:
                                        break;
                                }
                                aPlanet.tabFace[k].tabCase[i, j].mType = CaseType.WATER;
                                
                                break;
                            default:
                                break;
                        }
                        lCptCase++;
                    }
                }
            }
            // init rebuilds the Nurikabe3D case list and the numbered cases with the saved size
            // before the planet is checked.
            aPlanet.planet.init(data._iData.mSize, aPlanet);
            aPlanet.planet.CheckPlanet();
        }


    }

}

/*
 * Plain snapshot of a planet for XML storage: its size plus one type and number pair per case, in
 * the same i, j, face order used by Planet.PlanetToArray.
 */
using UnityEngine;
public class PlanetData {

    public RawData _iData;
    
    /// <summary>
    /// XmlSerializer needs this parameterless constructor to rebuild the object on load.
    /// </summary>
    public PlanetData()
	{

	}

    public PlanetData(Planet aPlanet)
    {
        _iData = new RawData();

        _iData.mSize = aPlanet.size;
        // size*size*6 entries, one per case on the six faces.
        _iData.mCases = new RawCase[_iData.mSize * _iData.mSize * 6];

        int cpt = 0;

        for (int i = 0; i < _iData.mSize; i++)
        {
            for (int j = 0; j < _iData.mSize; j++)
            {
                for (int k = 0; k < 6; k++)
                {
                    _iData.mCases[cpt] = new RawCase();
                    _iData.mCases[cpt].mCaseType = (int)aPlanet.cube.tabFace[k].tabCase[i, j].mType;
                    _iData.mCases[cpt].mNumber = aPlanet.cube.tabFace[k].tabCase[i, j].mNumber;
                    cpt++;
                }
            }
        }
    }

    public struct RawData
    {
        public int mSize;
        public RawCase[] mCases;
    }

    public struct RawCase
    {
        public int mCaseType;
        public int mNumber;
    }
}

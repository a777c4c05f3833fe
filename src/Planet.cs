/*
 * Holds the puzzle state of a planet built from six faces of size×size cases and checks it against
 * the nurikabe rules. init gathers every case into a Nurikabe3D helper, records the numbered cases
 * and runs CheckPlanet, which validates islands first and water second, sets each case's
 * IsCaseGood and triggers the win display. Progress is saved and restored through PlayerPrefs as
 * one bool per case, and other helpers renumber islands or reset every case to water. A separate
 * group of methods edits the MeshFilter mesh directly, moving vertices and shifting UVs in blocks
 * of nine vertices per case.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;

public class Planet : MonoBehaviour {
    /// <summary>
    /// Copy of the mesh vertices taken by StoreVertices; MoveVertices and RaiseVertices compute
    /// from these, so repeated calls do not accumulate.
    /// </summary>
    Vector3[] verticesOriginal;
    /// <summary>
    /// Working vertex buffer edited by MoveVertices and RaiseVertices and only pushed to the mesh
    /// by ApplyVertices.
    /// </summary>
    Vector3[] vertices;

    /// <summary>
    /// Numbered cases found by FindStartIsland; CheckIsland appends any numbered case it meets that
    /// is not already listed.
    /// </summary>
    List<Case> caseWithNumber;

    public int size;
    public Cube cube;
    public Nurikabe3D nurikabe3D;
    public bool IsMoving;

    public bool IsLoading = true;

    public Texture2D GrilleSand_NoGrid;
    public Texture2D GrilleWater_NoGrid;
    public Texture2D GrilleGrass_NoGrid;

    void Start () {
	}

	void Update () {
	
	}
    /// <summary>
    /// Must run before the checks and LoadProgress, since they read size and nurikabe3D. Cases are
    /// added with the face index innermost, so the list holds the six faces' cases for one (j,k)
    /// position before moving to the next.
    /// </summary>
    public void init(int planetSize, Cube theCube)
    {
        IsLoading = false;
        size = planetSize;

        cube = theCube;

        nurikabe3D = new Nurikabe3D();
        nurikabe3D.mCases = new List<Case>();
        for (int j = 0; j < size; j++)
        {
            for (int k = 0; k < size; k++)
            {
                for (int i = 0; i < 6; i++)
                {
                    nurikabe3D.mCases.Add(cube.tabFace[i].tabCase[j, k]);
                }
            }
        }
        // Order matters: FindStartIsland creates caseWithNumber, which CheckIsland, called from
        // CheckPlanet, then adds to.
        FindStartIsland();
        CheckPlanet();
    }
    public void FindStartIsland()
    {
        caseWithNumber = new List<Case>();

        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                for (int k = 0; k < 6; k++)
                {
                    if (cube.tabFace[k].tabCase[i, j].mType == CaseType.ISLE_WITH_NUMBER)
                    {
                        caseWithNumber.Add(cube.tabFace[k].tabCase[i, j]);
                    }
                }
            }
        }
    }

    public void CheckPlanet()
    {
        bool finish = CheckIsland();
        // The && short-circuits: when an island is wrong CheckWater does not run, so water cases
        // keep their previous IsCaseGood flags.
        finish = finish && CheckWater();

        if (finish)
        {
            // Needs an active object named MainCamera; DontRequireReceiver means nothing happens
            // if no script on it handles GameWinMsg.
            GameObject.Find("MainCamera").SendMessage("GameWinMsg", SendMessageOptions.DontRequireReceiver);
            // Only in the Game scene is the solved planet restyled: the three textures are swapped
            // to their gridless versions, the zoom is reset and every Number child is hidden.
            if (Application.loadedLevelName == "Game")
            {
                gameObject.renderer.material.SetTexture("_MainTex", GrilleWater_NoGrid);
                gameObject.renderer.material.SetTexture("_MiddleTex", GrilleSand_NoGrid);
                gameObject.renderer.material.SetTexture("_OuterTex", GrilleGrass_NoGrid);
                GetComponent<RotateWorld>().ResetZoom();
                Number[] nb = GetComponentsInChildren<Number>();
                foreach (Number number in nb)
                {
                    number.gameObject.SetActiveRecursively(false);
                }
            }
        }
    }

    /// <summary>
    /// Flattens isIsland into one bool per case in i, j, then face order, so the flat index is
    /// (i*size + j)*6 + k; for size 3, i=1, j=2, face 4 gives (3+2)*6+4 = 34. LoadProgress,
    /// PlanetData and PlanetSerializer.LoadLevel walk cases in the same order.
    /// </summary>
    bool[] PlanetToArray()
    {
        bool[] result = new bool[size * size * 6];
        int cpt = 0;
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                for (int k = 0; k < 6; k++)
                {
                    result[cpt] = cube.tabFace[k].tabCase[i, j].isIsland;
                    cpt++;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Every key is suffixed with the level name stored under LevelToLoad, so each level keeps its
    /// own progress array, flag and timer.
    /// </summary>
    public void SaveProgress()
    {
        string levelName = PlayerPrefs.GetString("LevelToLoad");
        PlayerPrefsX.SetBoolArray("Progress_" + levelName, PlanetToArray());
        PlayerPrefs.SetInt("HasProgress_" + levelName, 1);
        PlayerPrefs.SetFloat("Progress_Timer_" + levelName, UI.timer);
        Debug.Log("progress saved");
    }

    /// <summary>
    /// Walks the array written by SaveProgress in PlanetToArray order, which needs init to have set
    /// size and the stored array to hold at least size*size*6 entries. Only cases whose saved
    /// island state differs from the current one are touched.
    /// </summary>
    public void LoadProgress()
    {
        Debug.Log("Loading progress");

        string levelName = PlayerPrefs.GetString("LevelToLoad");
        int theSize = PlayerPrefs.GetInt("SizeOfLevelToLoad");
        bool[] progress = PlayerPrefsX.GetBoolArray("Progress_" + levelName);
        int cpt = 0;
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                for (int k = 0; k < 6; k++)
                {
                    if (progress[cpt] != cube.tabFace[k].tabCase[i, j].isIsland)
                    {
                        Debug.Log("Is planet before load :" + cube.tabFace[k].tabCase[i, j].isIsland);
                        // CreateIslandGenerate runs before isIsland and mType change, while the
                        // case still has its old state.
                        cube.tabFace[k].tabCase[i, j].CreateIslandGenerate();
                        cube.tabFace[k].tabCase[i, j].isIsland = progress[cpt];

                        if (progress[cpt])
                            cube.tabFace[k].tabCase[i, j].mType = CaseType.ISLE;
                        else
                            cube.tabFace[k].tabCase[i, j].mType = CaseType.WATER;

                        Debug.Log("Is planet after load :" + cube.tabFace[k].tabCase[i, j].isIsland);
                    }
                    cpt++;
                }
            }
        }
        // Re-validates once all cases are restored so the flags and the win state match the loaded
        // board.
        CheckPlanet();
        Debug.Log("Has progress!!!");
        UI.timer = PlayerPrefs.GetFloat("Progress_Timer_" + levelName);
    }

    /// <summary>
    /// Two passes: first each water case is checked for 2x2 pools and its IsCaseGood set, then
    /// Nurikabe3D.CheckWater fills one result per water group.
    /// </summary>
    public bool CheckWater()
    {
        bool FinishWater = true;
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                for (int k = 0; k < 6; k++)
                {
                    Case currentCase = cube.tabFace[k].tabCase[i, j];
                    if (currentCase.mType == CaseType.WATER)
                    {
                        currentCase.IsCaseGood = isGoodWaterCase(currentCase);
                        FinishWater &= currentCase.IsCaseGood;
                    }
                }
            }
        }

        Dictionary<List<Case>, bool> lResultWaterGroup = new Dictionary<List<Case>, bool>();
        // Group results are applied only when the helper reports failure, and they can only clear
        // flags set in the first pass, never set them back to true.
        if (!nurikabe3D.CheckWater(lResultWaterGroup))
        {
            foreach (List<Case> lCaseList in lResultWaterGroup.Keys)
            {
                bool WaterGroupResult = lResultWaterGroup[lCaseList];
                FinishWater &= WaterGroupResult;
                foreach (Case aCase in lCaseList)
                {
                    aCase.IsCaseGood &= WaterGroupResult;
                }
            }
        }

        return FinishWater;
    }

    /// <summary>
    /// Collects the island connected to aCase, removes every number on it and puts one number equal
    /// to the island's case count on the last numbered case found, or on aCase if none had one.
    /// Example: two numbered islands joined into five cases end with a single 5.
    /// </summary>
    public void RecalculateIslandNumber(Case aCase)
    {
        List<Case> lIslandCases = new List<Case>();
        nurikabe3D.GetAdjacentIslandCases(aCase, lIslandCases);

        Case lGoodCase = aCase;
        foreach (Case iCase in lIslandCases)
        {
            if (iCase.HasNumber())
            {
                lGoodCase = iCase;
                iCase.DeleteNumber();
            }
        }

        // When the chosen case is water it only loses its label and no number is placed.
        if (lGoodCase.mType == CaseType.WATER)
        {
            lGoodCase.DeleteNumber();
            return;
        }

        // An empty group gets no number.
        if (lIslandCases.Count > 0)
        {
            lGoodCase.CreateNumber(lIslandCases.Count);
            lGoodCase.mType = CaseType.ISLE_WITH_NUMBER;
        }
    }

    /// <summary>
    /// Clears all numbers on the island containing aCase, then labels aCase with either the
    /// island's case count (auto) or nb, and marks it as numbered.
    /// </summary>
    public void SetNumberOnIsland(Case aCase, bool auto, int nb)
    {
        List<Case> lIslandCases = new List<Case>();
        nurikabe3D.GetAdjacentIslandCases(aCase, lIslandCases);

        foreach (Case iCase in lIslandCases)
        {
            iCase.DeleteNumber();
        }

        if (auto)
            aCase.CreateNumber(lIslandCases.Count);
        else
            aCase.CreateNumber(nb);
        aCase.mType = CaseType.ISLE_WITH_NUMBER;
    }

    /// <summary>
    /// Turns every case into plain water: island cases, numbered or not, go through
    /// CreateIslandGenerate, numbered ones lose their label first, and mType is then set to WATER
    /// for all.
    /// </summary>
    public void CleanPlanet()
    {
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                for (int k = 0; k < 6; k++)
                {
                    switch (cube.tabFace[k].tabCase[i, j].mType)
                    {
                        case CaseType.ISLE_WITH_NUMBER:
                            cube.tabFace[k].tabCase[i, j].mType = CaseType.ISLE_WITH_NUMBER;
                            cube.tabFace[k].tabCase[i, j].DeleteNumber();
                            cube.tabFace[k].tabCase[i, j].CreateIslandGenerate();
                            break;
                        case CaseType.ISLE:
                            cube.tabFace[k].tabCase[i, j].CreateIslandGenerate();
                            break;
                        default:
                            break;
                    }
                    cube.tabFace[k].tabCase[i, j].mType = CaseType.WATER;
                }
            }
        }
    }

    /// <summary>
    /// Judges each non-water group once: TestedCases holds every case already reached, so a group
    /// is evaluated from its first case in scan order and skipped afterwards.
    /// </summary>
    public bool CheckIsland()
    {
        bool FinishIsland = true;

        List<Case> TestedCases = new List<Case>();

        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                for (int k = 0; k < 6; k++)
                {
                    if (!TestedCases.Contains(cube.tabFace[k].tabCase[i, j]) && cube.tabFace[k].tabCase[i, j].mType != CaseType.WATER)
                    {
                        Case LookCase = cube.tabFace[k].tabCase[i, j];

                        int IcountNumber = 0;
                        List<Case> lNeighborIle = new List<Case>();
                        // Fills lNeighborIle with the group's cases, returns the count compared
                        // against the number and counts numbered cases into IcountNumber.
                        int NumberOfNeighbour = nurikabe3D.CountAdjactentIsle(LookCase, lNeighborIle, ref IcountNumber);
                        TestedCases.AddRange(lNeighborIle);

                        Case caseWithCorrectNumber = null;

                        foreach (Case lNeighborCase in lNeighborIle)
                        {
                            if (lNeighborCase.mType == CaseType.ISLE_WITH_NUMBER)
                            {
                                caseWithCorrectNumber = lNeighborCase;
                                break;
                            }
                        }

                        // Good only if a numbered case was found, its mNumber equals
                        // NumberOfNeighbour and the group holds exactly one numbered case.
                        // Example: a group returning 3 with a single 3 passes; a 4, or two
                        // numbers, fails.
                        bool isIleGood = (caseWithCorrectNumber == null || caseWithCorrectNumber.mNumber != NumberOfNeighbour || IcountNumber != 1) == false;

                        LookCase.IsCaseGood = isIleGood;
                        if (!isIleGood)
                        {
                            FinishIsland = false;
                        }

                        // Spreads the verdict to the whole group so each of its cases shows the
                        // same state.
                        nurikabe3D.FlagAdjacentIsle(LookCase, new List<Case>(), isIleGood);
                        if (caseWithCorrectNumber != null && !caseWithNumber.Contains(caseWithCorrectNumber))
                            caseWithNumber.Add(caseWithCorrectNumber);
                    }
                }
            }
        }

        return FinishIsland;
    }

    /// <summary>
    /// Returns false if any 2x2 square containing c has its other three cases all water, so c
    /// completes a pool. A square is skipped when its diagonal neighbour is null.
    /// </summary>
    public bool isGoodWaterCase(Case c)
    {
        if (c.nextCaseUpLeft != null)
        {
            if (c.nextCaseUpLeft.mType == CaseType.WATER &&
                c.nextCaseUp.mType == CaseType.WATER &&
                c.nextCaseLeft.mType == CaseType.WATER)
            {
                return false;
            }
        }
        if (c.nextCaseLeft.mType == CaseType.WATER && 
            c.nextCaseDownLeft != null && 
            c.nextCaseDownLeft.mType == CaseType.WATER &&
            c.nextCaseDown.mType == CaseType.WATER)
        {
            return false;
        }
        if (c.nextCaseUp.mType == CaseType.WATER && 
            c.nextCaseUpRight != null && 
            c.nextCaseUpRight.mType == CaseType.WATER &&
            c.nextCaseRight.mType == CaseType.WATER)
        {
            return false;
        }
        if (c.nextCaseRight.mType == CaseType.WATER && 
            c.nextCaseDownRight != null && 
            c.nextCaseDownRight.mType == CaseType.WATER &&
            c.nextCaseDown.mType == CaseType.WATER)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Must run before MoveVertices, RaiseVertices or ApplyVertices; both arrays are separate
    /// copies of the mesh vertices.
    /// </summary>
    public void StoreVertices()
    {
        Mesh m = GetComponent<MeshFilter>().mesh;
        verticesOriginal = m.vertices;
        vertices = m.vertices;
    }

    /// <summary>
    /// Pushes the working buffer to the mesh and recomputes normals and bounds so lighting and
    /// culling follow the moved vertices.
    /// </summary>
    public void ApplyVertices()
    {
        Mesh m = GetComponent<MeshFilter>().mesh;
        m.vertices = vertices;
        m.RecalculateNormals();
        m.RecalculateBounds();
    }

    /// <summary>
    /// Each case owns nine consecutive vertices, so case 4, vertex 2 is index 38. The vertex keeps
    /// its original direction from the mesh origin and gets length newHeight.
    /// </summary>
    public void MoveVertices(int caseIndex, int vertexIndex, float newHeight)
    {
        vertices[caseIndex * 9 + vertexIndex] = verticesOriginal[caseIndex * 9 + vertexIndex].normalized * newHeight;
    }

    /// <summary>
    /// Scales from the original, not the current, position, so calls do not compound: pull 0.2
    /// gives ×1.2 up or ÷1.2 (about 0.833) down.
    /// </summary>
    public void RaiseVertices(int index, float currentPull, bool GoUp)
    {
        if (GoUp)
            vertices[index] = verticesOriginal[index] * (1f + currentPull);
        else
            vertices[index] = verticesOriginal[index] / (1f + currentPull);
    }

    /// <summary>
    /// Shifts the UVs of the case's nine vertices by one unit diagonally, +1 x and -1 y when
    /// correct and the reverse otherwise, so a true call followed by a false one restores the
    /// mapping.
    /// </summary>
    public void ChangeColor(int indexCase, bool correct)
    {
        Mesh m = GetComponent<MeshFilter>().mesh;
        Vector2[] uv = m.uv;
        float shift = correct ? 1f : -1f;
        for (int i = 0; i < 9; i++)
        {
            uv[indexCase * 9 + i].x += shift;
            uv[indexCase * 9 + i].y -= shift;
        }
        m.uv = uv;
        GetComponent<MeshFilter>().mesh = m;
    }
}

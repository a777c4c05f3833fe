/*
 * Represents one cell of a planet's surface grid and toggles it between water and raised island. A
 * click branches on GameSettings to toggle the cell, edit its number or record it on stackAction.
 * Toggling runs CreateIslandCoroutine, which snapshots the heights of this cell, its corner and
 * edge neighbours and the Planet, then moves the vertices outward from the origin and passes each
 * move to the Planet through parentIndex. Cube and Face must fill the neighbour lists and
 * tabCorner/tabEdge buckets before any toggle, and Planet.IsMoving blocks overlapping toggles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Case : MonoBehaviour
{
    /// <summary>
    /// Extra height above radius 1 for a raised cell: the centre vertex ends at 1 + pull, and
    /// shared corners and edges end at fractions of it.
    /// </summary>
    public float pull = 0.5f;

    public float islandSpeed = 1.0f;// not used

    /// <summary>
    /// Seconds the animated toggle takes. A value of zero or less skips the animated loop and jumps
    /// straight to the final heights.
    /// </summary>
    public float islandMoveDuraction = 1.0f;

    /// <summary>
    /// Slots 0-7 are up, down, left, right, up-left, up-right, down-left and down-right; slot 8 has
    /// no property. The setters ignore null, so a set slot can only be replaced by another case.
    /// </summary>
    public Case[] nextCaseTab = new Case[9];

    Face face;

    public int posX;
    public int posY;
    public int parentIndex;

    Planet _planet = null;
    /// <summary>
    /// Looked up once from the parent transform and cached, so the cell must sit directly under a
    /// Planet object before first use.
    /// </summary>
    private Planet planet
    {
        get
        {
            if (_planet == null)
            {
                _planet = transform.parent.GetComponent<Planet>();
            }
            return _planet;
        }
    }

    CreatePlanet cp;

    public Case nextCaseUp
    {
        get
        {
            return nextCaseTab[0];
        }
        set
        {
            if (value != null)
            {
                nextCaseTab[0] = value;
            }
        }
    }
    public Case nextCaseDown
    {
        get
        {
            return nextCaseTab[1];
        }
        set
        {
            if (value != null)
            {
                nextCaseTab[1] = value;
            }
        }
    }
    public Case nextCaseLeft
    {
        get
        {
            return nextCaseTab[2];
        }
        set
        {
            if (value != null)
            {
                nextCaseTab[2] = value;
            }
        }
    }
    public Case nextCaseRight
    {
        get
        {
            return nextCaseTab[3];
        }
        set
        {
            if (value != null)
            {
                nextCaseTab[3] = value;
            }
        }
    }

    public Case nextCaseUpLeft
    {
        get
        {
            return nextCaseTab[4];
        }
        set
        {
            if (value != null)
            {
                nextCaseTab[4] = value;
            }
        }
    }
    public Case nextCaseUpRight
    {
        get
        {
            return nextCaseTab[5];
        }
        set
        {
            if (value != null)
            {
                nextCaseTab[5] = value;
            }
        }
    }
    public Case nextCaseDownLeft
    {
        get
        {
            return nextCaseTab[6];
        }
        set
        {
            if (value != null)
            {
                nextCaseTab[6] = value;
            }
        }
    }
    public Case nextCaseDownRight
    {
        get
        {
            return nextCaseTab[7];
        }
        set
        {
            if (value != null)
            {
                nextCaseTab[7] = value;
            }
        }
    }

    /// <summary>
    /// Vertices of other cells that touch this cell's corners or edges, registered through
    /// Face.AddVertexCorner and Face.AddVertexEdge.
    /// </summary>
    public List<CaseVertex> listCaseEdge = new List<CaseVertex>();
    public List<CaseVertex> listCaseCorner = new List<CaseVertex>();

    /// <summary>
    /// Buckets for corner vertices 0-3 and edge vertices 4-7, built by ProcessCorners and
    /// ProcessEdges; their entries stay null until then.
    /// </summary>
    public List<CaseVertex>[] tabCorner = new List<CaseVertex>[4];
    public List<CaseVertex>[] tabEdge = new List<CaseVertex>[4];

    public List<Vector3> mVerts = new List<Vector3>();

    bool _IsCaseGood = true;
    public bool IsCaseGood
    {
        get { return _IsCaseGood; }
        // ChangeColor runs only when the value actually changes.
        set
        {
            if (value != _IsCaseGood)
            {
                _IsCaseGood = value;
                ChangeColor();
            }
            else
            {
                _IsCaseGood = value;
            }
        } 
    }

    public bool isIsland = false;

    // not in undo redo stack
    float[] verticesOriginalHeight;

    /// <summary>
    /// Working copy of the local vertices that MoveVertices edits and ApplyVertices writes back;
    /// valid only after StoreVertices.
    /// </summary>
    Vector3[] vertices;

    public void Init(Face aFace, int aPosX, int aPosY)
    {
        face = aFace;
        posX = aPosX;
        posY = aPosY;
    }

    public GameObject NumberPrefab;

    private void OnLeftClick()
    {
        if (PlayerPrefs.GetInt("SFXOn") != 0)
        {
            GameObject.Find("TickSound").GetComponent<AudioSource>().Play();
        }
        if (GameSettings.settings["SceneType"] == "Game")
        {
            stackAction.Push(this);
            CreateIsland(true);

            // Save
            planet.SaveProgress();
        }
        else if (GameSettings.settings["EditorMode"] == "Island")
        {
            CreateIsland(true);
            // StartCoroutine runs the coroutine up to its first yield at once, so isIsland is
            // already flipped when the type below is chosen.
            if (HasNumber())
            {
                DeleteNumber();
                mType = isIsland ? CaseType.ISLE : CaseType.WATER;
                planet.CheckPlanet();
            }
        }
        else if (GameSettings.settings["EditorMode"] == "Number")
        {
            bool numberAuto = GameSettings.settings["AutoNb"] == "true";
            // int.Parse throws a FormatException if NumberValue is not an integer.
            planet.SetNumberOnIsland(this, numberAuto, int.Parse(GameSettings.settings["NumberValue"]));
            Debug.Log("Put number");
        }

    }

    /// <summary>
    /// Records each vertex's world distance from the origin as the lerp start height. For example,
    /// a vertex at world (0, 0, 1.2) stores 1.2.
    /// </summary>
    public void StoreVertices()
    {
        Vector3[] verticesForEdit;
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        verticesForEdit = mesh.vertices;

        verticesOriginalHeight = new float[verticesForEdit.Length];

        for (int j = 0; j < verticesForEdit.Length; j++)
        {
            verticesOriginalHeight[j] = Vector3.Distance(Vector3.zero, transform.TransformPoint(verticesForEdit[j]));
        }
        vertices = mesh.vertices;
    }

    public void ApplyCollider()
    {
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        // Clearing the collider mesh before reassigning it makes the collider take up the moved
        // vertices.
        GetComponent<MeshCollider>().mesh = null;
        GetComponent<MeshCollider>().mesh = mesh;
    }

    public void ApplyVertices()
    {
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        mesh.vertices = vertices;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }

    /// <summary>
    /// Flips isIsland first, so the height rules below already see the new state, and holds
    /// Planet.IsMoving until the closing pass. The factor is taken before deltaTime is added, so
    /// the first frame uses 0 and the loop never reaches 1. With duration 1 and 0.25 s frames it
    /// uses 0, 0.25, 0.5 and 0.75, then the closing pass snaps to 1 and refreshes the colliders.
    /// </summary>
    public IEnumerator CreateIslandCoroutine(bool anim)
    {
        planet.IsMoving = true;
        isIsland = !isIsland;
        StoreVertices();
        planet.StoreVertices();
        foreach (CaseVertex o in listCaseEdge)
        {
            o.theCase.StoreVertices();
        }

        foreach (CaseVertex o in listCaseCorner)
        {
            o.theCase.StoreVertices();
        }


        float currentDuration = 0.0f;
        float currentMovement = 0.0f;

        if (anim)
        {
            while (currentDuration < islandMoveDuraction)
            {
                currentMovement = currentDuration / islandMoveDuraction;
                currentDuration += Time.deltaTime;

                // Targets are recomputed every frame from the current isIsland flags, and each
                // shared vertex is moved on the case that owns it.
                for (int i = 0; i < tabCorner.Length; i++)
                {
                    for (int j = 0; j < tabCorner[i].Count; j++)
                    {
                        tabCorner[i][j].theCase.MoveVertices(tabCorner[i][j].index, CalculateHeihtCorner(tabCorner[i]), currentMovement);
                    }
                }

                for (int i = 0; i < tabEdge.Length; i++)
                {
                    for (int j = 0; j < tabEdge[i].Count; j++)
                    {
                        tabEdge[i][j].theCase.MoveVertices(tabEdge[i][j].index, CalculateHeightEdge(tabEdge[i]), currentMovement);
                    }
                }

                if (isIsland)
                {
                    // Vertex 8 is this cell's centre, which moves to the full island height or the
                    // base height.
                    MoveVertices(8, 1 + pull, currentMovement);
                }
                else
                {
                    MoveVertices(8, 1, currentMovement);
                }
                ApplyVertices();
                foreach (CaseVertex o in listCaseEdge)
                {
                    o.theCase.ApplyVertices();
                }
                foreach (CaseVertex o in listCaseCorner)
                {
                    o.theCase.ApplyVertices();
                }
                planet.ApplyVertices();
                // When anim is false nothing yields before the closing pass, so the whole toggle
                // finishes inside StartCoroutine.
                yield return true;
            }
        }

        currentMovement = 1.0f;
        for (int i = 0; i < tabCorner.Length; i++)
        {
            for (int j = 0; j < tabCorner[i].Count; j++)
            {
                tabCorner[i][j].theCase.MoveVertices(tabCorner[i][j].index, CalculateHeihtCorner(tabCorner[i]), currentMovement);
            }
        }

        for (int i = 0; i < tabEdge.Length; i++)
        {
            for (int j = 0; j < tabEdge[i].Count; j++)
            {
                tabEdge[i][j].theCase.MoveVertices(tabEdge[i][j].index, CalculateHeightEdge(tabEdge[i]), currentMovement);
            }
        }

        if (isIsland)
        {
            MoveVertices(8, 1 + pull, currentMovement);
        }
        else
        {
            MoveVertices(8, 1, currentMovement);
        }
        ApplyVertices();
        foreach (CaseVertex o in listCaseEdge)
        {
            o.theCase.ApplyVertices();
            o.theCase.ApplyCollider();
        }
        foreach (CaseVertex o in listCaseCorner)
        {
            o.theCase.ApplyVertices();
            o.theCase.ApplyCollider();
        }
        planet.ApplyVertices();
        ApplyCollider();
        planet.IsMoving = false;
        yield return false;
    }

    /// <summary>
    /// None of the sharing cells raised gives 1, exactly one gives 1 + pull/4, all of them give 1 +
    /// pull, and any other mix gives 1 + pull/2. With pull 0.5 and four cells, two islands give
    /// 1.25. The one-island test comes first, so a single-entry list holding an island gives 1.125,
    /// and an empty list gives 1.
    /// </summary>
    public float CalculateHeihtCorner(List<CaseVertex> corner)
    {
        int nbIsland = 0;
        foreach (CaseVertex cv in corner)
        {
            if (cv.theCase.isIsland)
            {
                ++nbIsland;
            }
        }

        if (nbIsland == 0)
        {
            return 1.0f;
        }
        if (nbIsland == 1)
        {
            return 1.0f + (pull / 4.0f);
        }

        if (corner.Count == nbIsland)
        {
            return 1.0f + pull;
        }
        return 1.0f + (pull / 2.0f);
    }

    /// <summary>
    /// Two islands give 1 + pull, one gives 1 + pull/2, and any other count, three or more
    /// included, gives 1; with pull 0.5 those are 1.5 and 1.25.
    /// </summary>
    public float CalculateHeightEdge(List<CaseVertex> edge)
    {
        int nbIsland = 0;
        foreach (CaseVertex cv in edge)
        {
            if (cv.theCase.isIsland)
            {
                ++nbIsland;
            }
        }
        if (nbIsland == 2)
        {
            return 1.0f + pull;
        }
        if (nbIsland == 1)
        {
            return 1.0f + (pull / 2.0f);
        }
        return 1.0f;
    }

    /// <summary>
    /// Lerps from the stored height toward endHeight, moves the vertex along its world direction
    /// from the origin, then converts it back to local space. For example, a stored height of 1, a
    /// target of 1.5 and t = 0.5 give 1.25. The Planet receives the same height through
    /// parentIndex.
    /// </summary>
    public void MoveVertices(int index, float endHeight, float currentTime)
    {
        float height = Mathf.Lerp(verticesOriginalHeight[index], endHeight, currentTime);

        Vector3 movedPoint = transform.TransformPoint(vertices[index]).normalized * height;

        planet.MoveVertices(parentIndex, index, height);
        vertices[index] = transform.InverseTransformPoint(movedPoint);
    }

    /// <summary>
    /// Clears Planet.IsMoving so the toggle cannot be refused, and runs it without animation so it
    /// completes at once; unlike CreateIsland it leaves mType unchanged.
    /// </summary>
    public void CreateIslandGenerate()
    {
        planet.IsMoving = false;
        StartCoroutine(CreateIslandCoroutine(false));
    }

    public void CreateIsland(bool anim)
    {
        // Refused while another toggle is animating; in the Game scene a raised cell that carries
        // a number cannot be lowered.
        if (planet.IsMoving == false)
        {
            if (!(GameSettings.settings["SceneType"] == "Game" && mType == CaseType.ISLE_WITH_NUMBER && isIsland == true))
            {
                StartCoroutine(CreateIslandCoroutine(anim));
                // The type swap is skipped for an animated numbered cell. Any other type that is
                // not WATER, including a numbered cell toggled without animation, becomes WATER.
                if (!(mType == CaseType.ISLE_WITH_NUMBER && anim == true))
                {
                    if (mType == CaseType.WATER)
                    {
                        mType = CaseType.ISLE;
                    }
                    else
                    {
                        mType = CaseType.WATER;
                    }
                    if (!planet.IsLoading)
                    {
                        planet.CheckPlanet();
                    }
                }
            }

        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public CaseType mType;
    public int mNumber = 0;

    public void CreateNumber(int value, Color textColor)
    {
        mNumber = value;
        CreateNumber("" + value, textColor);
    }

    public void CreateNumber(int value)
    {
        mNumber = value;
        CreateNumber("" + value);
    }

    TextMesh textMesh;

    /// <summary>
    /// Spawns NumberPrefab at distance 1.15 on the line from the origin through the centre vertex.
    /// It is parented to this cell so DeleteNumber can find it, and its TextMesh is cached for
    /// ChangeColor. The text starts green and mType is not changed.
    /// </summary>
    public void CreateNumber(string value)
    {
        GameObject textContainer = Instantiate(NumberPrefab, transform.TransformPoint(GetComponent<MeshFilter>().mesh.vertices[8]).normalized * 1.15f, Quaternion.identity) as GameObject;

        textMesh = textContainer.GetComponent<TextMesh>();

        textMesh.text = value;

        textMesh.renderer.material.SetColor("_Color", Color.green);
        textContainer.transform.parent = transform;
    }

    /// <summary>
    /// Clears Planet.IsMoving and raises a water cell without animation, so the number sits on an
    /// island straight away.
    /// </summary>
    public void CreateNumber(string value, Color textColor)
    {
        CreateNumber(value);
        planet.IsMoving = false;
        if (!isIsland)
        {
            CreateIsland(false);
        }
    }


    public bool HasNumber()
    {
        return mType == CaseType.ISLE_WITH_NUMBER;
    }

    public void DeleteNumber()
    {
        if (HasNumber())
        {
            // Destroy takes effect at the end of the frame, so the child count stays stable while
            // this loop runs.
            for (int i = 0; i < transform.GetChildCount(); i++)
            {
                if (transform.GetChild(i).GetComponent<TextMesh>() != null)
                {
                    Destroy(transform.GetChild(i).gameObject);
                }
            }
            mType = CaseType.ISLE;
        }
    }

    /// <summary>
    /// textMesh must already have been set by CreateNumber on this instance for a numbered cell to
    /// be recoloured.
    /// </summary>
    public void ChangeColor()
    {
        planet.ChangeColor(parentIndex, IsCaseGood);
        if (mType == CaseType.ISLE_WITH_NUMBER)
        {
            if (IsCaseGood)
            {
                textMesh.renderer.material.SetColor("_Color", Color.green);
            }
            else
            {
                textMesh.renderer.material.SetColor("_Color", Color.red);
            }
        }
    }

    public void DrawRay(Color color)
    {
        Vector3 v = GetComponent<MeshFilter>().mesh.vertices[8];
        // The direction is the same world point, so the debug ray extends outward from the origin
        // through the centre vertex.
        Debug.DrawRay(transform.TransformPoint(v), transform.TransformPoint(v), color);
    }

    /// <summary>
    /// Matches each entry's world position against this cell's vertices 0-3 using Unity's tolerant
    /// Vector3 equality; an entry that matches no corner is dropped. Must run after listCaseCorner
    /// is filled and before any toggle.
    /// </summary>
    public void ProcessCorners()
    {
        Vector3[] cornerPositions = new Vector3[4];

        for (int i = 0; i < 4; i++)
        {
            tabCorner[i] = new List<CaseVertex>();
            cornerPositions[i] = GetVertexPosition(i);
        }

        foreach (CaseVertex cv in listCaseCorner)
        {
            Vector3 point = cv.theCase.GetVertexPosition(cv.index);
            for (int i = 0; i < 4; i++)
            {
                if (point == cornerPositions[i])
                {
                    tabCorner[i].Add(cv);
                }
            }
        }
    }

    public void ProcessEdges()
    {
        Vector3[] edgePositions = new Vector3[4];

        for (int i = 0; i < 4; i++)
        {
            tabEdge[i] = new List<CaseVertex>();
            edgePositions[i] = GetVertexPosition(i + 4);
        }

        foreach (CaseVertex cv in listCaseEdge)
        {
            Vector3 point = cv.theCase.GetVertexPosition(cv.index);
            for (int i = 0; i < 4; i++)
            {
                if (point == edgePositions[i])
                {
                    tabEdge[i].Add(cv);
                }
            }
        }
    }

    /// <summary>
    /// mesh.vertices copies the whole array on every call.
    /// </summary>
    public Vector3 GetVertexPosition(int index)
    {
        Mesh mesh = GetComponent<MeshFilter>().mesh;

        return transform.TransformPoint(mesh.vertices[index]);
    }

    /// <summary>
    /// Unity calls this every frame the pointer is over the collider; it draws a debug ray to each
    /// linked neighbour, with one colour per direction.
    /// </summary>
    private void OnMouseOver()
    {
        DrawRay(Color.white);

        if (nextCaseUp != null)
        {
            nextCaseUp.DrawRay(Color.red);
        }
        if (nextCaseDown != null)
        {
            nextCaseDown.DrawRay(Color.yellow);
        }
        if (nextCaseUpLeft != null)
        {
            nextCaseUpLeft.DrawRay(Color.cyan);
        }
        if (nextCaseLeft != null)
        {
            nextCaseLeft.DrawRay(Color.magenta);
        }
        if (nextCaseDownLeft != null)
        {
            nextCaseDownLeft.DrawRay(Color.green);
        }
        if (nextCaseUpRight != null)
        {
            nextCaseUpRight.DrawRay(Color.black);
        }
        if (nextCaseRight != null)
        {
            nextCaseRight.DrawRay(Color.white);
        }
        if (nextCaseDownRight != null)
        {
            nextCaseDownRight.DrawRay(Color.grey);
        }
    }

    /// <summary>
    /// Shared by every Case; each click in the Game scene pushes the clicked cell.
    /// </summary>
    public static Stack<Case> stackAction = new Stack<Case>();
}

/*
 * Builds a spherical puzzle planet out of tile objects. CreateBasePlanet and CreateThePlanet place
 * PlanetSize × PlanetSize tiles on each of the six faces of a cube spanning -1 to 1, register
 * every tile vertex with the Face cells it touches, bend the vertices onto a unit sphere, combine
 * the tiles into one rendered mesh and rebuild each tile's collider. These steps share the cube
 * and tileSize fields and must run in that order, because vertex linking compares flat-cube
 * coordinates that the sphere warp replaces. CreateThePlanet then fills the cells from a saved
 * level or a generated Nurikabe3D grid and restores stored progress, and coroutines play the
 * camera's arrival and departure animations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CreatePlanet : MonoBehaviour {
    /// <summary>
    /// Width of one tile in cube units, set by CreateCube to 2 / PlanetSize because the cube runs
    /// from -1 to 1 on each axis.
    /// </summary>
    private float tileSize;
    public Cube cube;
    public Camera mainCamera;
    public Planet planet;

    /// <summary>
    /// Default only; both creation methods overwrite it with their size argument before building.
    /// </summary>
    public int PlanetSize = 8;
    /// <summary>
    /// Prefab cloned for every cell; the code expects it to carry Case, MeshFilter, MeshCollider
    /// and MeshRenderer components and the "Tile" tag, which every later pass filters on.
    /// </summary>
    public GameObject Tile;
	void Start () 
    {

	}

    /// <summary>
    /// Must be started with StartCoroutine; it finishes only after the camera's "PlanetGo" clip
    /// stops playing.
    /// </summary>
    public IEnumerator MoveOutThePlanet()
    {
        mainCamera.animation.Play("PlanetGo");
        yield return StartCoroutine(WaitAnimationDone());
    }

    /// <summary>
    /// Plays the same departure clip, then destroys the planet object once the clip ends, so its
    /// child tiles go with it.
    /// </summary>
    public IEnumerator DestroyThePlanet()
    {
        mainCamera.animation.Play("PlanetGo");
        yield return StartCoroutine(WaitAnimationDone());

        Destroy(this.gameObject);
    }

    /// <summary>
    /// The call order matters: CreateLink must see the flat cube positions, CreateSphere then bends
    /// them, MergeMesh combines the bent tiles and CreateCollider rebuilds colliders from the bent
    /// meshes.
    /// </summary>
    public void CreateBasePlanet(int size) {

        mainCamera = GameObject.Find("MainCamera").camera;
        PlanetSize = size;
        cube = new Cube(PlanetSize, this.GetComponent<Planet>());
        
        CreateCube();
        CreateLink();
        cube.ProcessCube();
        CreateSphere();
        MergeMesh();
        CreateCollider();
        planet = this.GetComponent<Planet>();
        planet.init(size, cube);
        mainCamera.animation.Play("PlanetCome");
    }

    /// <summary>
    /// A null planetToLoad generates a grid; otherwise the named level is loaded. Saved progress is
    /// reloaded only when PlayerPrefs holds 1 under "HasProgress_" followed by the level name.
    /// </summary>
    public void CreateThePlanet(int size, string planetToLoad, bool isTutorial) {

        mainCamera = GameObject.Find("MainCamera").camera;
        PlanetSize = size;
        cube = new Cube(PlanetSize, this.GetComponent<Planet>());
        
        CreateCube();
        CreateLink();
        cube.ProcessCube();
        CreateSphere();
        MergeMesh();
        CreateCollider();
        if (planetToLoad == null)
        {
            Debug.Log("no level to load : generate grid");
            GenerateGrid();
        }
        if (planetToLoad != null)
        {
            PlanetSerializer serializer = new PlanetSerializer(planet);
            serializer.LoadLevel(planetToLoad, cube, isTutorial);
        }
        planet = this.GetComponent<Planet>();
        planet.init(size, cube);
        if (PlayerPrefs.HasKey("HasProgress_" + planetToLoad) && PlayerPrefs.GetInt("HasProgress_" + planetToLoad) == 1)
        {
            planet.LoadProgress();
        }
        mainCamera.animation.Play("PlanetCome");
        
    }



    /// <summary>
    /// Polls once per frame; a yielded bool just resumes on the next frame, so the loop ends on the
    /// first frame the camera animation is no longer playing.
    /// </summary>
    public IEnumerator WaitAnimationDone()
    {
        while( mainCamera.animation.isPlaying)
            yield return false;
        yield return true;
    }

	// Create the cube by instanciating the tiles
    private void CreateCube()
    {
        // Example: PlanetSize 8 gives tileSize 0.25 and StartX -0.875, so tile centers run -0.875,
        // -0.625 … 0.875 and the tiles exactly cover -1 to 1.
        tileSize = 2.0f / PlanetSize;
        float StartX = tileSize / 2 - 1;
        float StartY = tileSize / 2 - 1;
        for (int x = 0; x < PlanetSize; x++)
        {
            for (int y = 0; y < PlanetSize; y++)
            {
                InstanciateTile(Face.FacePosition.front, StartX + x * tileSize, StartY + y * tileSize, tileSize, x, y);
                InstanciateTile(Face.FacePosition.back, StartX + x * tileSize, StartY + y * tileSize, tileSize, x, y);
                InstanciateTile(Face.FacePosition.top, StartX + x * tileSize, StartY + y * tileSize, tileSize, x, y);
                InstanciateTile(Face.FacePosition.bottom, StartX + x * tileSize, StartY + y * tileSize, tileSize, x, y);
                InstanciateTile(Face.FacePosition.left, StartX + x * tileSize, StartY + y * tileSize, tileSize, x, y);
                InstanciateTile(Face.FacePosition.right, StartX + x * tileSize, StartY + y * tileSize, tileSize, x, y);
            }
        }
    }

    /// <summary>
    /// Puts one tile on the face whose fixed coordinate is ±1, with x and y filling the other two
    /// axes, and turns it by angle radians about the chosen axis. The axis order per face (left and
    /// right put x on z, top and bottom put y on z) must match the one CheckFaceNumber uses to read
    /// cells back.
    /// </summary>
    private void InstanciateTile(Face.FacePosition aface, float x, float y, float tileSize, int posX, int posY)
    {
        Vector3 position = Vector3.zero;
        Vector3 v3RotationAxis = Vector3.up;
        float angle = 0.0f;

        // Default suits the back face, which needs no rotation.
        Face currentFace = cube.backFace;

        switch (aface)
        {
            case Face.FacePosition.back:
                position = new Vector3(x, y, 1);
                currentFace = cube.backFace;
                break;
            case Face.FacePosition.front:
                position = new Vector3(x, y, -1);
                v3RotationAxis = Vector3.right;
                angle = Mathf.PI;
                currentFace = cube.frontFace;
                break;
            case Face.FacePosition.bottom:
                position = new Vector3(x, -1, y);
                v3RotationAxis = Vector3.right;
                angle = Mathf.PI / 2;
                currentFace = cube.bottomFace;
                break;
            case Face.FacePosition.top:
                position = new Vector3(x, 1, y);
                v3RotationAxis = Vector3.right;
                angle = -Mathf.PI / 2;
                currentFace = cube.topFace;
                break;
            case Face.FacePosition.left:
                position = new Vector3(-1, y, x);
                v3RotationAxis = Vector3.up;
                angle = -Mathf.PI / 2;
                currentFace = cube.leftFace;
                break;
            case Face.FacePosition.right:
                position = new Vector3(1, y, x);
                v3RotationAxis = Vector3.up;
                angle = Mathf.PI / 2;
                currentFace = cube.rightFace;
                break;
        }
        // The tile is created at its world position before parenting, so it keeps coordinates on
        // the -1 to 1 cube; later passes read vertices in world space and depend on this.
        GameObject go = Instantiate(Tile, position, Quaternion.identity) as GameObject;
        go.transform.localScale = new Vector3(tileSize, tileSize, tileSize);
        go.transform.RotateAround(v3RotationAxis, angle);
        go.transform.parent = this.transform;
        // The tile becomes cell (posX, posY) of its Face both from the Case side and from the Face
        // side.
        go.GetComponent<Case>().Init(currentFace, posX, posY);
        currentFace.AddCase(go.GetComponent<Case>());
    }

	// Iterate though each vertices/normals of each vertices per quad and apply the sphere calculation to match the cube shape
	public void CreateSphere()
	{
        Debug.Log("Nb child:" + this.transform.GetChildCount() );
		foreach (Transform child in this.transform)
		{
            if ( child.tag == "Tile") 
		    {
		    	// Reading MeshFilter.mesh gives each tile its own mesh instance, so warping one
		    	// tile does not change the shared prefab mesh.
		    	Mesh aMesh = child.GetComponent<MeshFilter>().mesh;
		    	Vector3[] m_v3Vertices = aMesh.vertices;
	            Vector3[] m_v3Normals = aMesh.normals;
	            
		        for (int j = 0; j < m_v3Vertices.Length; j++)
		        {
		            // Each vertex goes to world space, is mapped onto the sphere, and returns to
		            // the tile's local space.
		            m_v3Vertices[j] = child.InverseTransformPoint(calculSpherePosition(child.TransformPoint(m_v3Vertices[j])));
		            m_v3Normals[j] = m_v3Vertices[j];
		        }

		        aMesh.vertices = m_v3Vertices;
		        aMesh.normals = m_v3Normals;
		        aMesh.RecalculateNormals();
		        aMesh.RecalculateBounds();
                // StoreVertices runs only after the mesh holds the warped positions.
                child.GetComponent<Case>().StoreVertices();
            }
        }
	}

	// Link vertices between quads
	public void CreateLink()
	{
		foreach (Transform child in this.transform)
        {
            if (child.tag == "Tile")
            {
                Mesh aMesh = child.GetComponent<MeshFilter>().mesh;
                Vector3[] m_v3Vertices = aMesh.vertices;
                Case currentCase = child.GetComponent<Case>();
                for (int i = 0; i < m_v3Vertices.Length; i++)
                {
                    // Vertices are passed in world space while tiles are still flat, so their
                    // coordinates lie on the cube faces; this pass must run before CreateSphere.
                    CheckFaceNumber(i, child.TransformPoint(m_v3Vertices[i]), currentCase);
                }
            }
		}
	}

    /// <summary>
    /// Same collider rebuild as CreateCollider, but yields after every child so the work spreads
    /// over frames when started as a coroutine.
    /// </summary>
    private IEnumerator CreateColliderCoroutine()
    {
        foreach (Transform child in this.transform)
        {
            if (child.tag == "Tile")
            {
                Mesh aMesh = child.GetComponent<MeshFilter>().mesh;

                child.GetComponent<MeshCollider>().sharedMesh = null;
                child.GetComponent<MeshCollider>().sharedMesh = aMesh;
                
            }
            yield return false;

        }
        yield return true;
    }

    private void CreateCollider()
    {
        foreach (Transform child in this.transform)
        {
            if (child.tag == "Tile")
            {
                Mesh aMesh = child.GetComponent<MeshFilter>().mesh;

                // Clearing sharedMesh before assigning the deformed mesh makes the MeshCollider
                // rebuild from the new vertices.
                child.GetComponent<MeshCollider>().sharedMesh = null;
                child.GetComponent<MeshCollider>().sharedMesh = aMesh;

            }

        }
    }

	// Calcul the normalization vertices from a cube to a sphere
    public Vector3 calculSpherePosition(Vector3 cubePosition)
    {
        Vector3 spherePosition = new Vector3();
        float x = cubePosition.x;
        float y = cubePosition.y;
        float z = cubePosition.z;

        // Maps a point on the cube surface to the unit sphere. Example: corner (1, 1, 1) gives
        // each component sqrt(1 - 0.5 - 0.5 + 1/3) ≈ 0.577, length 1; face center (0, 0, -1) stays
        // (0, 0, -1).
        spherePosition.x = x * Mathf.Sqrt(1 - y * y / 2 - z * z / 2 + y * y * z * z / 3);
        spherePosition.y = y * Mathf.Sqrt(1 - x * x / 2 - z * z / 2 + x * x * z * z / 3);
        spherePosition.z = z * Mathf.Sqrt(1 - y * y / 2 - x * x / 2 + y * y * x * x / 3);

        return spherePosition;
    }

	// Update is called once per frame
	void Update () 
	{
	}

    /// <summary>
    /// Coordinates are in half-tile units: odd values lie on a tile's center line, even values on a
    /// tile boundary. Both odd means the center of cell ((posX-1)/2, (posY-1)/2); both even means a
    /// corner shared by the four cells around it; one even means an edge between two cells. Example
    /// with size 8: world -0.875 gives posX 1, cell 0; -0.75 gives posX 2, between cells 0 and 1.
    /// At a face border the neighbour index can be -1 or PlanetSize, and it is passed to the Face
    /// as is.
    /// </summary>
    private void AddVertexToFace(Face currentFace, int index, int posX, int posY, Vector3 point, Case aCase)
    {
        if ((1 == posX % 2) && (1 == posY % 2)) // Center
        {
            currentFace.AddVertexCenter(index, (posX - 1) / 2, (posY - 1) / 2, aCase);
        }
        else if ((0 == posX % 2) && (0 == posY % 2))
        {
            // we're in a corner !!
            currentFace.AddVertexCorner(index, posX / 2, posY / 2, aCase, point);
            currentFace.AddVertexCorner(index, posX / 2 - 1, posY / 2, aCase, point);
            currentFace.AddVertexCorner(index, posX / 2 - 1, posY / 2 - 1, aCase, point);
            currentFace.AddVertexCorner(index, posX / 2, posY / 2 - 1, aCase, point);
        }
        else if ((0 == posX % 2)) // a v-border !
        {
            // we're on an edge
            currentFace.AddVertexEdge(index, posX / 2, (posY - 1) / 2, aCase);
            currentFace.AddVertexEdge(index, posX / 2 - 1, (posY - 1) / 2, aCase);
        }
        else
        {
            currentFace.AddVertexEdge(index, (posX - 1) / 2, posY / 2, aCase);
            currentFace.AddVertexEdge(index, (posX - 1) / 2, posY / 2 - 1, aCase);
        }
    }

    /// <summary>
    /// Shifts the point so the face's fixed axis becomes 0 and the other two run 0 to 2, then
    /// scales by PlanetSize to get half-tile coordinates from 0 to 2 × PlanetSize. The tests are
    /// not exclusive: a vertex on a cube edge matches two and a cube corner three, so it is
    /// registered with every face it lies on. Only coordinates exactly equal to ±1 match.
    /// </summary>
    private void CheckFaceNumber(int index, Vector3 point, Case aCase)
    {
        Vector3 normalizedPosition;
        int posX = 0;
        int posY = 0;
        Face currentFace;

        if (point.z == -1)
        {
            // Example, size 8: front vertex (-0.75, -0.875, -1) becomes (0.25, 0.125, 0) × 8 = (2,
            // 1), an edge between cells (0, 0) and (1, 0).
            normalizedPosition = point + new Vector3(1, 1, 1); normalizedPosition *= PlanetSize;
            posX = Mathf.RoundToInt(normalizedPosition.x);
            posY = Mathf.RoundToInt(normalizedPosition.y);
            currentFace = cube.frontFace;
            AddVertexToFace(currentFace, index, posX, posY, point, aCase);
        }
        if (point.z == 1)
        {
            normalizedPosition = point + new Vector3(1, 1, -1); normalizedPosition *= PlanetSize;
            posX = Mathf.RoundToInt(normalizedPosition.x);
            posY = Mathf.RoundToInt(normalizedPosition.y);
            currentFace = cube.backFace;
             AddVertexToFace(currentFace, index, posX, posY, point, aCase);
        }
        if (point.x == -1)
        {
            normalizedPosition = point + new Vector3(1, 1, 1); normalizedPosition *= PlanetSize;
            posX = Mathf.RoundToInt(normalizedPosition.z);
            posY = Mathf.RoundToInt(normalizedPosition.y);
            currentFace = cube.leftFace;
             AddVertexToFace(currentFace,  index,  posX,  posY,  point,  aCase);
        }
        if (point.x == 1)
        {
            normalizedPosition = point + new Vector3(-1, 1, 1); normalizedPosition *= PlanetSize;
            posX = Mathf.RoundToInt(normalizedPosition.z);
            posY = Mathf.RoundToInt(normalizedPosition.y);
            currentFace = cube.rightFace;
             AddVertexToFace(currentFace,  index,  posX,  posY,  point,  aCase);
        }
        if (point.y == -1)
        {
            normalizedPosition = point + new Vector3(1, 1, 1); normalizedPosition *= PlanetSize;
            posX = Mathf.RoundToInt(normalizedPosition.x);
            posY = Mathf.RoundToInt(normalizedPosition.z);
            currentFace = cube.bottomFace;
             AddVertexToFace(currentFace,  index,  posX,  posY,  point,  aCase);
        }
        if (point.y == 1)
        {
            normalizedPosition = point + new Vector3(1, -1, 1); normalizedPosition *= PlanetSize;
            posX = Mathf.RoundToInt(normalizedPosition.x);
            posY = Mathf.RoundToInt(normalizedPosition.z);
            currentFace = cube.topFace;
             AddVertexToFace(currentFace,  index,  posX,  posY,  point,  aCase);
        }
    }

    /// <summary>
    /// Combines all tile meshes into the planet's own MeshFilter and hides the tile renderers, so
    /// only the combined mesh is drawn while the tiles keep their colliders. parentIndex records
    /// each tile's slot in the combine array.
    /// </summary>
    public void MergeMesh()
    {
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        // GetComponentsInChildren also returns the planet's own MeshFilter, hence one slot fewer;
        // this sizing holds only while exactly one non-Tile filter sits under the planet.
        CombineInstance[] combine = new CombineInstance[meshFilters.Length-1];
        int i = 0;
        int j = 0;

        while (i < meshFilters.Length)
        {
            if (meshFilters[i].tag == "Tile")
            {
                meshFilters[i].GetComponent<Case>().parentIndex = j;
                combine[j].mesh = meshFilters[i].mesh;
                // localToWorldMatrix bakes each tile's position, scale and rotation into the
                // combined vertices.
                combine[j].transform = meshFilters[i].transform.localToWorldMatrix;
                meshFilters[i].gameObject.GetComponent<MeshRenderer>().enabled = false;
                j++;
            }
            i++;
        }
        transform.GetComponent<MeshFilter>().mesh = new Mesh();
        transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine, true);
        transform.GetComponent<MeshFilter>().mesh.Optimize();
        Debug.Log("Total planet vertices:" + transform.GetComponent<MeshFilter>().mesh.vertexCount);
        transform.gameObject.active = true;
    }

    /// <summary>
    /// Labels every cell with its i:j indices, in a different color per face so the six faces can
    /// be told apart.
    /// </summary>
    private void DisplayGridNumer()
    {
        for (int i = 0; i < PlanetSize; i++)
        {
            for (int j = 0; j < PlanetSize; j++)
            {
                cube.frontFace.tabCase[i, j].CreateNumber("" + i + ":" + j,Color.blue);
                cube.backFace.tabCase[i, j].CreateNumber("" + i + ":" + j, Color.green);
                cube.leftFace.tabCase[i, j].CreateNumber("" + i + ":" + j, Color.red);
                cube.rightFace.tabCase[i, j].CreateNumber("" + i + ":" + j, Color.yellow);
                cube.topFace.tabCase[i, j].CreateNumber("" + i + ":" + j, Color.white);
                cube.bottomFace.tabCase[i, j].CreateNumber("" + i + ":" + j, Color.cyan);
            }
        }
    }

    /// <summary>
    /// Resets all 6 × PlanetSize² cells to ISLE and hands them to Nurikabe3D with 30 percent water;
    /// the list is ordered by k, then l, then face.
    /// </summary>
    public void GenerateGrid() 
    {
        Nurikabe3D nurikabe3D;
        nurikabe3D = new Nurikabe3D();
        nurikabe3D.SIZE = PlanetSize;
        nurikabe3D.PERCENT_WATER = 30f;
        List<Case> allCases = new List<Case>();
        for (int k = 0; k < PlanetSize; k++)
        {
            for (int l = 0; l < PlanetSize; l++)
            {

                for (int f = 0; f < 6; f++)
                {
                    allCases.Add(cube.tabFace[f].tabCase[k, l]);
                    cube.tabFace[f].tabCase[k, l].mType = CaseType.ISLE;
                }
            }
        }

        nurikabe3D.mCases = allCases;
        nurikabe3D.Generate();

        // After Generate, every cell marked ISLE_WITH_NUMBER gets its mNumber shown as a green
        // label.
        for (int i = 0; i < PlanetSize; i++)
        {
            for (int j = 0; j < PlanetSize; j++)
            {

                for (int f = 0; f < 6; f++)
                {
                    Face aFace = cube.tabFace[f];
                    if (aFace.tabCase[i, j].mType == CaseType.ISLE_WITH_NUMBER)
                    {
                        aFace.tabCase[i, j].CreateNumber(aFace.tabCase[i, j].mNumber, Color.green);
                        aFace.tabCase[i, j].mType = CaseType.ISLE_WITH_NUMBER;
                    }
                }
            }
        }


    }
}

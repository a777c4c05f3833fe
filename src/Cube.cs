/*
 * Builds the six faces of a size × size cube grid and links every cell to its eight neighbours,
 * across face seams as well. The constructor only allocates the faces, so Case objects must be
 * placed into each Face.tabCase before ProcessCube runs. ProcessCube first links neighbours within
 * each face, then patches the four border strips of every face from the adjacent faces, and
 * finally has each cell sort its shared corner and edge vertices.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cube
{
    /// <summary>
    /// Index order is 0 front, 1 back, 2 left, 3 right, 4 top and 5 bottom, matching the face
    /// properties below.
    /// </summary>
    public Face[] tabFace;
    int size;

    Dictionary<int, Case> dicCase;

    public Planet planet;

    public Cube(int aSize, Planet aPlanet)
    {
        planet = aPlanet;
        size = aSize;

        dicCase = new Dictionary<int, Case>();

        tabFace = new Face[6];

        tabFace[0] = new Face(Face.FacePosition.front, size, "front");
        tabFace[1] = new Face(Face.FacePosition.back, size, "back");
        tabFace[2] = new Face(Face.FacePosition.left, size, "left");
        tabFace[3] = new Face(Face.FacePosition.right, size, "right");
        tabFace[4] = new Face(Face.FacePosition.top, size, "top");
        tabFace[5] = new Face(Face.FacePosition.bottom, size, "bottom");
    }

    public Face frontFace
    {
        get
        {
            return tabFace[0];
        }
        set
        {
            tabFace[0] = value;
        }
    }

    public Face backFace
    {
        get
        {
            return tabFace[1];
        }
        set
        {
            tabFace[1] = value;
        }
    }

    public Face leftFace
    {
        get
        {
            return tabFace[2];
        }
        set
        {
            tabFace[2] = value;
        }
    }

    public Face rightFace
    {
        get
        {
            return tabFace[3];
        }
        set
        {
            tabFace[3] = value;
        }
    }

    public Face topFace
    {
        get
        {
            return tabFace[4];
        }
        set
        {
            tabFace[4] = value;
        }
    }

    public Face bottomFace
    {
        get
        {
            return tabFace[5];
        }
        set
        {
            tabFace[5] = value;
        }
    }

    /// <summary>
    /// Returns null for coordinates off the face, such as x = size or y = -1. Case neighbour
    /// setters ignore null, so an off-face lookup leaves the slot as it was.
    /// </summary>
    public Case GetCase(Face aFace, int x, int y)
    {
        if (x < 0)
        {
            return null;
        }
        if (y < 0)
        {
            return null;
        }
        if (x >= size)
        {
            return null;
        }
        if (y >= size)
        {
            return null;
        }
        return aFace.tabCase[x, y];
    }

    public void ProcessCube()
    {
        // Links neighbours within each face, with up at y + 1 and right at x + 1. Border cells get
        // null for off-face directions, which the setters ignore, so those slots are left for the
        // seam passes below.
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                for (int k = 0; k < 6; k++)
                {

                    tabFace[k].tabCase[i, j].nextCaseUp = GetCase(tabFace[k], i, j + 1);
                    tabFace[k].tabCase[i, j].nextCaseDown = GetCase(tabFace[k], i, j - 1);
                    tabFace[k].tabCase[i, j].nextCaseLeft = GetCase(tabFace[k], i - 1, j);
                    tabFace[k].tabCase[i, j].nextCaseRight = GetCase(tabFace[k], i + 1, j);

                    tabFace[k].tabCase[i, j].nextCaseUpLeft = GetCase(tabFace[k], i - 1, j + 1);
                    tabFace[k].tabCase[i, j].nextCaseUpRight = GetCase(tabFace[k], i + 1, j + 1);
                    tabFace[k].tabCase[i, j].nextCaseDownLeft = GetCase(tabFace[k], i - 1, j - 1);
                    tabFace[k].tabCase[i, j].nextCaseDownRight = GetCase(tabFace[k], i + 1, j - 1);
                }
            }
        }

        // Left seam at x = 0. Front reads leftFace column 0 and back reads leftFace column size -
        // 1, left reads frontFace column 0 and right reads frontFace column size - 1. Top and
        // bottom read leftFace row size - 1 or row 0, using the row index as x. At the first and
        // last row a diagonal falls off the other face and keeps its earlier value.
        int x = 0;
        int y;
        for (y = 0; y < size; y++)
        {

            //left
            frontFace.tabCase[x, y].nextCaseLeft = GetCase(leftFace, x, y);
            frontFace.tabCase[x, y].nextCaseUpLeft = GetCase(leftFace, x, y + 1);
            frontFace.tabCase[x, y].nextCaseDownLeft = GetCase(leftFace, x, y - 1);

            backFace.tabCase[x, y].nextCaseLeft = GetCase(leftFace, size - 1, y);
            backFace.tabCase[x, y].nextCaseUpLeft = GetCase(leftFace, size - 1, y + 1);
            backFace.tabCase[x, y].nextCaseDownLeft = GetCase(leftFace, size - 1, y - 1);

            leftFace.tabCase[x, y].nextCaseLeft = GetCase(frontFace, x, y);
            leftFace.tabCase[x, y].nextCaseUpLeft = GetCase(frontFace, x, y + 1);
            leftFace.tabCase[x, y].nextCaseDownLeft = GetCase(frontFace, x, y - 1);

            rightFace.tabCase[x, y].nextCaseLeft = GetCase(frontFace, size - 1, y);
            rightFace.tabCase[x, y].nextCaseUpLeft = GetCase(frontFace, size - 1, y + 1);
            rightFace.tabCase[x, y].nextCaseDownLeft = GetCase(frontFace, size - 1, y - 1);

            topFace.tabCase[x, y].nextCaseLeft = GetCase(leftFace, y, size - 1);
            topFace.tabCase[x, y].nextCaseUpLeft = GetCase(leftFace, y + 1, size - 1);
            topFace.tabCase[x, y].nextCaseDownLeft = GetCase(leftFace, y - 1, size - 1);

            bottomFace.tabCase[x, y].nextCaseLeft = GetCase(leftFace, y, 0);
            bottomFace.tabCase[x, y].nextCaseUpLeft = GetCase(leftFace, y + 1, 0);
            bottomFace.tabCase[x, y].nextCaseDownLeft = GetCase(leftFace, y - 1, 0);

        }

        // Right seam at x = size - 1. Front reads rightFace column 0, back reads rightFace column
        // size - 1, left reads backFace column 0 and right reads backFace column size - 1. Top and
        // bottom read rightFace row size - 1 or row 0, using the row index as x.
        x = size - 1;
        for (y = 0; y < size; y++)
        {
            //right
            frontFace.tabCase[x, y].nextCaseRight = GetCase(rightFace, 0, y);
            frontFace.tabCase[x, y].nextCaseUpRight = GetCase(rightFace, 0, y + 1);
            frontFace.tabCase[x, y].nextCaseDownRight = GetCase(rightFace, 0, y - 1);

            backFace.tabCase[x, y].nextCaseRight = GetCase(rightFace, x, y);
            backFace.tabCase[x, y].nextCaseUpRight = GetCase(rightFace, x, y + 1);
            backFace.tabCase[x, y].nextCaseDownRight = GetCase(rightFace, x, y - 1);

            leftFace.tabCase[x, y].nextCaseRight = GetCase(backFace, 0, y);
            leftFace.tabCase[x, y].nextCaseUpRight = GetCase(backFace, 0, y + 1);
            leftFace.tabCase[x, y].nextCaseDownRight = GetCase(backFace, 0, y - 1);

            rightFace.tabCase[x, y].nextCaseRight = GetCase(backFace, x, y);
            rightFace.tabCase[x, y].nextCaseUpRight = GetCase(backFace, x, y + 1);
            rightFace.tabCase[x, y].nextCaseDownRight = GetCase(backFace, x, y - 1);

            topFace.tabCase[x, y].nextCaseRight = GetCase(rightFace, y, size - 1);
            topFace.tabCase[x, y].nextCaseUpRight = GetCase(rightFace, y + 1, size - 1);
            topFace.tabCase[x, y].nextCaseDownRight = GetCase(rightFace, y - 1, size - 1);

            bottomFace.tabCase[x, y].nextCaseRight = GetCase(rightFace, y, 0);
            bottomFace.tabCase[x, y].nextCaseUpRight = GetCase(rightFace, y + 1, 0);
            bottomFace.tabCase[x, y].nextCaseDownRight = GetCase(rightFace, y - 1, 0);
        }

        // Top seam at y = size - 1. It runs after the side seams, so in its two corner cells any
        // non-null diagonal overwrites the one set above. Front reads topFace row 0 and back reads
        // topFace row size - 1, top reads backFace row size - 1 and bottom reads backFace row 0.
        // Left and right read topFace column 0 or column size - 1, indexed by x.
        y = size - 1;
        for (x = 0; x < size; x++)
        {
            //up
            frontFace.tabCase[x, y].nextCaseUpLeft = GetCase(topFace, x - 1, 0);
            frontFace.tabCase[x, y].nextCaseUp = GetCase(topFace, x, 0);
            frontFace.tabCase[x, y].nextCaseUpRight = GetCase(topFace, x + 1, 0);

            backFace.tabCase[x, y].nextCaseUpLeft = GetCase(topFace, x - 1, y);
            backFace.tabCase[x, y].nextCaseUp = GetCase(topFace, x, y);
            backFace.tabCase[x, y].nextCaseUpRight = GetCase(topFace, x + 1, y);

            leftFace.tabCase[x, y].nextCaseUpLeft = GetCase(topFace, 0, x - 1);
            leftFace.tabCase[x, y].nextCaseUp = GetCase(topFace, 0, x);
            leftFace.tabCase[x, y].nextCaseUpRight = GetCase(topFace, 0, x + 1);

            rightFace.tabCase[x, y].nextCaseUpLeft = GetCase(topFace, y, x - 1);
            rightFace.tabCase[x, y].nextCaseUp = GetCase(topFace, y, x);
            rightFace.tabCase[x, y].nextCaseUpRight = GetCase(topFace, y, x + 1);

            topFace.tabCase[x, y].nextCaseUpLeft = GetCase(backFace, x - 1, y);
            topFace.tabCase[x, y].nextCaseUp = GetCase(backFace, x, y);
            topFace.tabCase[x, y].nextCaseUpRight = GetCase(backFace, x + 1, y);

            bottomFace.tabCase[x, y].nextCaseUpLeft = GetCase(backFace, x - 1, 0);
            bottomFace.tabCase[x, y].nextCaseUp = GetCase(backFace, x, 0);
            bottomFace.tabCase[x, y].nextCaseUpRight = GetCase(backFace, x + 1, 0);
        }

        // Bottom seam at y = 0, which runs last, so its non-null links override earlier ones in
        // the bottom corner cells. Front reads bottomFace row 0 and back reads bottomFace row size
        // - 1. Left and right read bottomFace column 0 or column size - 1, indexed by x. Top reads
        // frontFace row size - 1 and bottom reads frontFace row 0.
        y = 0;
        for (x = 0; x < size; x++)
        {
            //down
            frontFace.tabCase[x, y].nextCaseDownLeft = GetCase(bottomFace, x - 1, y);
            frontFace.tabCase[x, y].nextCaseDown = GetCase(bottomFace, x, y);
            frontFace.tabCase[x, y].nextCaseDownRight = GetCase(bottomFace, x + 1, y);

            backFace.tabCase[x, y].nextCaseDownLeft = GetCase(bottomFace, x - 1, size - 1);
            backFace.tabCase[x, y].nextCaseDown = GetCase(bottomFace, x, size - 1);
            backFace.tabCase[x, y].nextCaseDownRight = GetCase(bottomFace, x + 1, size - 1);

            leftFace.tabCase[x, y].nextCaseDownLeft = GetCase(bottomFace, 0, x - 1);
            leftFace.tabCase[x, y].nextCaseDown = GetCase(bottomFace, 0, x);
            leftFace.tabCase[x, y].nextCaseDownRight = GetCase(bottomFace, 0, x + 1);

            rightFace.tabCase[x, y].nextCaseDownLeft = GetCase(bottomFace, size - 1, x - 1);
            rightFace.tabCase[x, y].nextCaseDown = GetCase(bottomFace, size - 1, x);
            rightFace.tabCase[x, y].nextCaseDownRight = GetCase(bottomFace, size - 1, x + 1);

            topFace.tabCase[x, y].nextCaseDownLeft = GetCase(frontFace, x - 1, size - 1);
            topFace.tabCase[x, y].nextCaseDown = GetCase(frontFace, x, size - 1);
            topFace.tabCase[x, y].nextCaseDownRight = GetCase(frontFace, x + 1, size - 1);

            bottomFace.tabCase[x, y].nextCaseDownLeft = GetCase(frontFace, x - 1, y);
            bottomFace.tabCase[x, y].nextCaseDown = GetCase(frontFace, x, 0);
            bottomFace.tabCase[x, y].nextCaseDownRight = GetCase(frontFace, x + 1, 0);
        }

        // Fills the tabCorner and tabEdge buckets that CreateIslandCoroutine walks. listCaseCorner
        // and listCaseEdge must already be populated, and a null cell anywhere in tabCase makes
        // this throw.
        for (x = 0; x < size; x++)
        {
            for (y = 0; y < size; y++)
            {
                for (int k = 0; k < 6; k++)
                {
                    tabFace[k].tabCase[x, y].ProcessCorners();
                    tabFace[k].tabCase[x, y].ProcessEdges();
                }
            }
        }
    }


}

/*
 * Holds one face's size × size grid of cells and registers shared corner and edge vertices on the
 * cell at a given grid position, silently ignoring positions off the face.
 */
using UnityEngine;

public class Face
{

    public enum FacePosition
    {
        front,
        back,
        top,
        bottom,
        left,
        right
    }

    FacePosition facePosition;

    int size;
    public Case[,] tabCase;
    public string name = string.Empty;

    public Face(FacePosition aFacePosition, int aSize, string aName)
    {
        facePosition = aFacePosition;
        size = aSize;

        name = aName;
        tabCase = new Case[size, size];
    }

    public void AddCase(Case aCase)
    {
        // Stores the case at its own posX/posY; coordinates outside the grid throw
        // IndexOutOfRangeException.
        tabCase[aCase.posX, aCase.posY] = aCase;
    }

    public bool CheckXY(int x, int y)
    {
        if (x < 0)
        {
            return false;
        }
        if (y < 0)
        {
            return false;
        }
        if (x >= size)
        {
            return false;
        }
        if (y >= size)
        {
            return false;
        }
        return true;
    }

    public void AddVertexCenter(int index, int x, int y, Case aCase)
    {
    }

    /// <summary>
    /// Tells the cell at (x, y) that vertex index of aCase lies on one of its corners, for
    /// ProcessCorners to sort later. AddVertexEdge below does the same for listCaseEdge without
    /// storing a point.
    /// </summary>
    public void AddVertexCorner(int index, int x, int y, Case aCase, Vector3 point)
    {
        if (CheckXY(x, y))
        {
            CaseVertex cv = new CaseVertex();
            cv.theCase = aCase;
            cv.index = index;
            cv.point = point;
            tabCase[x, y].listCaseCorner.Add(cv);
        }
    }

    public void AddVertexEdge(int index, int x, int y, Case aCase)
    {
        if (CheckXY(x, y))
        {
            CaseVertex cv = new CaseVertex();
            cv.theCase = aCase;
            cv.index = index;
            tabCase[x, y].listCaseEdge.Add(cv);
        }
    }
}

/*
 * Lets the player draw lines with the left mouse button. Each stroke is a new object cloned from
 * linePrefab, and its LineRenderer and EdgeCollider2D are fed the same growing point list. Update
 * starts a stroke on a press over a drawable collider that has no nonoLayer collider at that spot,
 * extends it while the button is held, and stops it on release or when CanDraw fails. totalLength
 * is one ink budget shared by all strokes, while currLength counts only the current stroke;
 * rectTransform's height shows the ink left. An EraseEvent restores the budget and destroys every
 * object tagged "Line".
 */
using System.Collections.Generic;
using UnityEngine;

public class DrawController : MonoBehaviour
{
    [SerializeField] private GameObject linePrefab;
    /// <summary>
    /// Converts world length to UI height: with scale 16 and maxLength 6 the bar starts 96 units
    /// tall.
    /// </summary>
    [SerializeField] private float scale=16f;
    [SerializeField] private float maxLength = 6f;
    [SerializeField] private LayerMask layer;
    [SerializeField] private LayerMask drawable;
    [SerializeField] private LayerMask nonoLayer;
    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private PhysicsMaterial2D bounciness;
    [SerializeField] private Color color;
    [SerializeField] private char type;

    private LineRenderer currRenderer;
    private EdgeCollider2D currCollider;
    private LineLength currLineLength;
    private bool isDrawing;
    private List<Vector2> currPoints = new List<Vector2>();

    private float totalLength = 0f;
    private float currLength = 0f;
    private bool hasLine = true;

    private void Awake()
    {
        rectTransform.sizeDelta=new Vector2(rectTransform.sizeDelta.x, scale * maxLength);
        EventBus.Subscribe<EraseEvent>(ResetDrawing);
    }

    private void Update()
    {
        // GetMouseButtonDown is true only on the frame of the press, so a stroke starts once per
        // click; any other frame ends drawing unless a stroke is still active.
        if (Input.GetMouseButtonDown(0) && CanDraw()) 
        {
            StartDraw();
        }
        else if (Input.GetMouseButton(0) && isDrawing)
        {
            Draw();
        }
        else
        {
            isDrawing = false;
        }
    }

    private void StartDraw()
    {
        currLength = 0;
        isDrawing = true;
        currPoints.Clear();

        // ScreenToWorldPoint returns a Vector3, and its z is dropped when the point is stored as a
        // Vector2.
        currPoints.Add(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        var obj = Instantiate(linePrefab, transform.position, Quaternion.identity);
        // The layer encodes the colour chosen by type; ObstacleController reacts to layers 13 to
        // 15.
        obj.layer = GetLayer();

        currLineLength = obj.GetComponent<LineLength>();

        currRenderer = obj.GetComponent<LineRenderer>();
        currRenderer.positionCount = 1;
        currRenderer.SetPosition(0, currPoints[0]);
        currRenderer.startColor = color;
        currRenderer.endColor = color;

        currCollider = obj.GetComponent<EdgeCollider2D>();
        currCollider.points = currPoints.ToArray();
        currCollider.sharedMaterial = bounciness;
    }

    private void Draw()
    {
        if (currRenderer == null || currCollider == null)
        {
            return;
        }

        // CanDraw is checked every frame, so leaving the drawable area or running out of ink ends
        // the stroke; going back into the area does not resume it, because isDrawing stays false
        // until the next press.
        isDrawing = CanDraw();

        if (!isDrawing)
        {
            return;
        }

        Vector2 currPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (currPoints.Count > 0)
        {
            // For example, from a last point of (0,0) to a cursor at (3,4), both lengths grow by
            // 5.
            var dist=Vector2.Distance(currPoints[currPoints.Count-1], currPos);
            totalLength += dist;
            currLength += dist;
            // The stroke length is stored on the line object, so ObstacleController can destroy
            // lines that are too short.
            currLineLength.length = currLength;
        }

        currPoints.Add(currPos);

        currRenderer.positionCount = currPoints.Count;
        currRenderer.SetPositions(ConvertToV3(currPoints));
        currCollider.points = currPoints.ToArray();
        // The bar shrinks with the ink used: with scale 16, maxLength 6 and totalLength 2.5 it is
        // 56 tall.
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, scale * (maxLength - totalLength));

        // Once the budget is spent, CanDraw returns false until ResetDrawing restores hasLine.
        if (totalLength >= maxLength)
        {
            hasLine = false;
        }
    }

    private Vector3[] ConvertToV3(List<Vector2> vector2List)
    {
        // LineRenderer.SetPositions takes Vector3 values, so each point is lifted to z 0.
        Vector3[] vector3s = new Vector3[vector2List.Count];
        for (int i = 0; i < vector2List.Count; i++)
        {
            vector3s[i] = new Vector3(vector2List[i].x, vector2List[i].y, 0f);
        }
        return vector3s;
    }

    private bool CanDraw()
    {
        Vector2 currPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // A raycast with a zero direction acts as a point query at the cursor, testing only what
        // lies under it.
        var hit=Physics2D.Raycast(currPos, Vector2.zero, 10f, drawable);
        var cast=Physics2D.Raycast(currPos, Vector2.zero, 10f, nonoLayer);
        if(hit.collider==null || cast.collider!=null)
        {
            return false;
        }
        else
        {
            return hasLine;
        }
    }

    private int GetLayer()
    {
        // 'R' gives layer 13 and 'G' gives 14; every other char, 'B' included, gives 15.
        if(type == 'R')
        {
            return 13;
        }
        else if (type=='G')
        {
            return 14;
        }
        else
        {
            return 15;
        }
    }

    private void ResetDrawing(EraseEvent e)
    {
        totalLength = 0;
        hasLine = true;
        isDrawing = false;
        currPoints.Clear();
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, scale * maxLength);
        Erase();
    }

    private void Erase()
    {
        // FindGameObjectsWithTag returns only active objects, so inactive lines are not destroyed.
        foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Line"))
        {
            if(obj!=null)
                Destroy(obj);
        }
    }
}

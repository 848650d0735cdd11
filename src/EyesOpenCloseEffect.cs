/*
 * Draws a full-screen mesh with eyeMaterial for the main camera every frame, shaped as eyelids
 * that open or close. ApplyCondition rebuilds the mesh, activates the object and starts
 * WaitForSecStart, which after waitOnStart records the start time and sets _canStart. Update then
 * grows curStep over time seconds and reshapes the vertices. Once time or the curStep bound is
 * passed, WaitForSecEnd marks the effect finished, waits waitOnEnd, and Shutdown deactivates the
 * object.
 */
using System.Collections;
using System.Xml.Serialization;
using UnityEngine;

public class EyesOpenCloseEffect : ScriptConditionModify
{
    #region constants

    /// <summary>
    /// The screen width is split into 20 vertical strips, giving 21 vertex columns of four vertices
    /// each: 21 × 4 = 84.
    /// </summary>
    const int _stripNum = 20;

    const int _vertNum = 84;

    /// <summary>
    /// Each strip has an upper-lid quad and a lower-lid quad, each of two triangles: 20 × 4 × 3 =
    /// 240 indices.
    /// </summary>
    const int _trNum = 240;

    #endregion

    #region privates

    float _startTime = 0;

    float curStep;

    Mesh _m;

    Vector3[] _v;

    int[] _t;

    Vector2[] _uv;

    bool _finished;

    /// <summary>
    /// False during the start and end waits; Update then only draws the mesh without reshaping it.
    /// </summary>
    bool _canStart;

    Rect r;

    #endregion


    #region publics
    public float time = 1.0f;

    public float waitOnStart = 0.5f;

    public float waitOnEnd = 0.5f;

    public float maxOpen = 100.0f;

    public int blurIterations = 20;

    public float blurSpread = 0.15f;

    public enum EyesOpenCloseEffectType
    {
        OPEN,
        CLOSE
    }

    public EyesOpenCloseEffectType type;

    public float minClose;

    public bool blur;

    public bool shutdownBlur;

    public Material eyeMaterial;
    #endregion

    #region unity 

    /// <summary>
    /// Start runs once per component, so a later ApplyCondition does not reapply these blur
    /// settings.
    /// </summary>
    void Start()
    {
        BlurEffect.Instance.enabled = blur;
        BlurEffect.Instance.blurSpread = blurSpread;
        BlurEffect.Instance.iterations = blurIterations;
    }

    void Update()
    {
        if (_canStart)
        {
            switch (type)
            {
                case EyesOpenCloseEffectType.OPEN:

                    // With minClose 0, maxOpen 100 and time 1, curStep is 0.5 after half a second
                    // and reaches 1 at one second.
                    curStep = minClose / 100.0f + (Time.time - _startTime) * ((maxOpen - minClose) / 100.0f) / time;

                    if(Time.time - _startTime <= time && curStep <= maxOpen/100.0f)
                    {
                        UpdateVertices();
                    }
                    else
                    {
                        // WaitForSecEnd clears _canStart before its first yield, so this branch
                        // starts only one coroutine.
                        StartCoroutine(WaitForSecEnd());
                    }

                    Graphics.DrawMesh( _m, Vector3.zero, Quaternion.identity, eyeMaterial, 0, Camera.main, 0, null, false, false);
                break;

                case EyesOpenCloseEffectType.CLOSE:

                    // Starts at (100 − maxOpen)/100, so maxOpen 100 starts closing from 0, and
                    // stops past (100 − minClose)/100.
                    curStep = (100.0f - maxOpen) / 100.0f + (Time.time - _startTime) * ((maxOpen - minClose) / 100.0f) / time;

                    if (Time.time - _startTime <= time && curStep <= (100.0f - minClose)/100.0f)
                    {
                        UpdateVertices();
                    }
                    else
                    {
                        StartCoroutine(WaitForSecEnd());
                    }

                    Graphics.DrawMesh(_m,  Vector3.zero, Quaternion.identity, eyeMaterial, 0, Camera.main, 0, null, false, false);
                break;
            }
        }
        else
        {
            Graphics.DrawMesh(_m,  Vector3.zero, Quaternion.identity, eyeMaterial, 0, Camera.main, 0, null, false, false);
        }
    }
    #endregion

    #region privates

    void UpdateVertices()
    {
        Camera cam = Camera.main;
        
        Vector3 leftBottom;
        
        // Visible area of the orthographic camera. topRightDiagonal is the distance from the view
        // centre to a corner: size 5 and aspect 1.6 give half width 8 and sqrt(64 + 25) ≈ 9.43.
        float width = cam.orthographicSize * cam.aspect * 2;
        float height = cam.orthographicSize * 2;
        float topRightDiagonal = Mathf.Sqrt( cam.orthographicSize * cam.orthographicSize * (cam.aspect * cam.aspect + 1) );
        float vertDistFromMidY = cam.orthographicSize * curStep;
        float horDistFromMidX = 0;


        leftBottom.x = cam.transform.position.x - cam.orthographicSize * cam.aspect;
        leftBottom.y = cam.transform.position.y - cam.orthographicSize;
        
        // The mesh sits halfway in z between the camera and the current background, or at camera z
        // plus 5 when there is no background.
        if(GameState.GetCurBG() != null)
            leftBottom.z = cam.transform.position.z + (GameState.GetCurBG().transform.position.z - cam.transform.position.z) / 2.0f;
        else
            leftBottom.z = cam.transform.position.z + 5.0f;


        // In each column, vertex 0 is on the top edge, 1 and 2 are the upper and lower lid edges,
        // and 3 is on the bottom edge. The band between 1 and 2 gets no triangles and forms the
        // eye opening.
        for (int i = 0; i <= _stripNum; i++)
        {
            _v[i * 4].x = leftBottom.x + i * width / _stripNum;
            _v[i * 4 + 1].x = leftBottom.x + i * width / _stripNum;
            _v[i * 4 + 2].x = leftBottom.x + i * width / _stripNum;
            _v[i * 4 + 3].x = leftBottom.x + i * width / _stripNum;

            _v[i * 4].y = leftBottom.y + height;

            horDistFromMidX = Mathf.Abs(_v[i * 4].x - leftBottom.x - width / 2.0f);

            // The lid edge follows a circle of radius topRightDiagonal around the view centre,
            // shifted by curStep. When opening at curStep 1, the centre column sits 9.43 from the
            // middle in the example above, beyond the screen's half height of 5; at curStep 0 it
            // sits at 0.
            if (Mathf.Abs(topRightDiagonal) >= Mathf.Abs(horDistFromMidX))
            {
                if (type == EyesOpenCloseEffectType.OPEN)
                    vertDistFromMidY = Mathf.Sqrt(topRightDiagonal * topRightDiagonal - horDistFromMidX * horDistFromMidX) + topRightDiagonal * (curStep - 1);
                else
                    vertDistFromMidY = Mathf.Sqrt(topRightDiagonal * topRightDiagonal - horDistFromMidX * horDistFromMidX) - topRightDiagonal * curStep;

                _v[i * 4 + 1].y = leftBottom.y + height / 2.0f + vertDistFromMidY;
                _v[i * 4 + 2].y = leftBottom.y + height / 2.0f - vertDistFromMidY;
            }
            else
            {
                _v[i * 4 + 1].y = leftBottom.y + height / 2.0f;
                _v[i * 4 + 2].y = leftBottom.y + height / 2.0f;
            }

            _v[i * 4 + 3].y = leftBottom.y;

            _v[i * 4].z = leftBottom.z;
            _v[i * 4 + 1].z = leftBottom.z;
            _v[i * 4 + 2].z = leftBottom.z;
            _v[i * 4 + 3].z = leftBottom.z;

            _uv[i * 4].x = i / (float)_stripNum;
            _uv[i * 4 + 1].x = i / (float)_stripNum;
            _uv[i * 4 + 2].x = i / (float)_stripNum;
            _uv[i * 4 + 3].x = i / (float)_stripNum;

            _uv[i * 4].y = 1;
            _uv[i * 4 + 1].y = 0.5f + curStep;
            _uv[i * 4 + 2].y = 0.5f - curStep;
            _uv[i * 4 + 3].y = 0;
        }


        _m.vertices = _v;
        _m.uv = _uv;
    }





    void InitMesh()
    {

        // Without a main camera the effect shuts itself down at once.
        if (Camera.main == null)
        {
            print("EOCE : No main camera found. Aborting.");
            Shutdown();
            return;
        }
        // Destroying the previous mesh keeps repeated applications from accumulating meshes.
        if (_m != null)
            Destroy(_m);
        _m = new Mesh();

        _v = new Vector3[_vertNum];
        _uv = new Vector2[_vertNum];
        _t = new int[_trNum];

        // Vertices must be assigned before triangles, since Unity rejects triangle indices beyond
        // the vertex count.
        UpdateVertices();

        for (int i = 0; i < _stripNum; i++)
        {
            // Strip 0 yields triangles 0,4,5 and 0,5,1 for the upper band and 2,6,7 and 2,7,3 for
            // the lower band; strip 19 reaches index 83, the last vertex.
            _t[i * 12 + 0] = i * 4;
            _t[i * 12 + 1] = (i + 1) * 4;
            _t[i * 12 + 2] = (i + 1) * 4 + 1;

            _t[i * 12 + 3] = i * 4;
            _t[i * 12 + 3 + 1] = (i + 1) * 4 + 1;
            _t[i * 12 + 3 + 2] = i * 4 + 1;

            _t[i * 12 + 6] = i * 4 + 2;
            _t[i * 12 + 6 + 1] = (i + 1) * 4 + 2;
            _t[i * 12 + 6 + 2] = (i + 1) * 4 + 3;

            _t[i * 12 + 9] = i * 4 + 2;
            _t[i * 12 + 9 + 1] = (i + 1) * 4 + 3;
            _t[i * 12 + 9 + 2] = i * 4 + 3;
        }
       

        _m.triangles = _t;

        _m.RecalculateNormals();

        _m.RecalculateBounds();

        _m.Optimize();
    }
    #endregion

    #region interface

    public void Shutdown()
    {
        _startTime = 0;
        ObjectActivationUtils.SetActive(gameObject, false);

        if (shutdownBlur)
            BlurEffect.Instance.enabled = false;
	}

    /// <summary>
    /// True from the moment WaitForSecEnd starts, so a polling event moves on before the waitOnEnd
    /// pause and Shutdown.
    /// </summary>
    public bool HasFinished()
    {
        return _finished;
    }

    public override void ApplyCondition()
    {
        if (!ConditionsMet())
            return;
        if (ShouldNotBeDone())
            return;

        // Marked applied even when InitMesh finds no camera and shuts the effect down.
        _hasBeenApplied = true;
        InitMesh();
        if (Camera.main == null)
            return;
        _finished = false;
        _canStart = false;
        ObjectActivationUtils.SetActive(gameObject, true);
        StartCoroutine(WaitForSecStart());
    }

    #endregion

    #region coroutines
    IEnumerator WaitForSecEnd()
    {
        _canStart = false;
        _finished = true;
        yield return new WaitForSeconds(waitOnEnd);
        Shutdown();
    }

    IEnumerator WaitForSecStart()
    {
        yield return new WaitForSeconds(waitOnStart);
        _startTime = Time.time;
        _canStart = true;
    }
    #endregion
}

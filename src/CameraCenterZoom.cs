using UnityEngine;
public class CameraCenterZoom : SpecialEffect
{
#region Private Data

    // 1x1 units; "center" of zoom
        ScriptSceneController _bg;

    // In percents - how much should it zoom 0.1f is 10%
        public float zoomRatio;

    // Saved camera size, for zooming back
        float _camOldSize;

    // Smooth transition time control
        float _time;

    // Camera
        Camera _cam;

    // Target camera size/coordinates
        float _x, _y, _z;

    // Camera positions/size change per second
        float _dx, _dy, _dz;

    // Finished flag
        bool _finished;

#endregion

// % of a second
	public float transitionTime = 0.5f;

	// NOTE : these should be called from Awake/Start of the Applied object and, ideally,
	// oughta stay in the base class; however, the Start/Awake functions are considered
	// service functions of Unity and may not be called on remote objects
    protected override void Awake()
    {
        base.Awake();
 
        _cam = Camera.main;
        _time = 0f;
    }
	
	public override void OnDisable()
    {
        if (_onDisableWasAlreadyCalled)
        {
            return;
        }
        
        base.OnDisable();

        // Hack fix for an annoying camera problem when special effect is applied in cutscenes
        // and not removed properly, where the camera retains the coordinates but fails to disable
        // it's SpecEffectWrapper script, leaving the main menu camera "locked" to the position
        // of the dialog camera.
        float x = 0.0f, y = 0.0f;
        ScriptDialogBaseRootItem dlg = GetComponent<ScriptDialogBaseRootItem>();
        if (dlg != null && _finished)
        {
            CorrectCamCoordinates(transform.position.x, transform.position.y, transform.position.z, out x, out y);
            if (zoomRatio != 0f || ((x == Camera.main.transform.position.x) && (y == Camera.main.transform.position.y)))
            {
                Camera.main.transform.Translate(
                    x - Camera.main.transform.position.x,
                    y - Camera.main.transform.position.y,
                    0f);
            }
        }

        ZoomOut();
    }

    void ZoomIn()
    {
        // If we have no camera or no center - exit
        if (!_cam || !_bg)
        {
            return;
        }
        _finished = false;

        // Saving the n cleaning
        _cam = Camera.main;
        _camOldSize = _cam.orthographicSize;

        if (zoomRatio > 1f) { zoomRatio = 0f; }

        // Depht by which to move the camera (with zoomed size)
        float dsize = 0f;
        if (_bg)
        {
            dsize = _cam.orthographicSize * (1f - zoomRatio);
        }

        _z = dsize;

        float newx = 0f, newy = 0f;
        Vector3 camPos = transform.position;

        CorrectCamCoordinates(camPos.x, camPos.y, _z, out newx, out newy);
        // Moving the camera
        if (transitionTime == 0f)
        {

            _cam.transform.Translate(
                newx - _cam.transform.position.x,
                newy - _cam.transform.position.y,
                0f);
            
            _cam.orthographicSize = _z;
            _finished = true;
        }
        // "Zoom" transition
        else
        {
            _x = newx;
            _y = newy;

            _dx = (newx - _cam.transform.position.x) / transitionTime;
            _dy = (newy - _cam.transform.position.y) / transitionTime;
            _dz = (_z - _cam.orthographicSize) / transitionTime;

            _time = Time.time;
        }
    }

    void ZoomOut()
    {
        if (Mathf.Approximately(_camOldSize, 0f) || _cam == null)
        {
            return;
        }

        float newx = 0f, newy = 0f;

        CorrectCamCoordinates(_cam.transform.position.x, _cam.transform.position.y,
            _camOldSize, out newx, out newy);

        _cam.transform.Translate(
            newx - _cam.transform.position.x,
            newy - _cam.transform.position.y,
            0f);

        _cam.orthographicSize = _camOldSize;

        _camOldSize = 0f;
    }

    void Update()
    {
        if (transitionTime != 0f && Time.time - _time < transitionTime && !_finished)
        {
            // dx() * deltatime = movement per frame

            float dx = _dx * Time.deltaTime;
            float dy = _dy * Time.deltaTime;
            float dz = _dz * Time.deltaTime;
            
            if ((dx > 0f && _cam.transform.position.x + dx > _x) || (dx < 0f && _cam.transform.position.x + dx < _x))
            {
                dx = _x - _cam.transform.position.x;
            }
            if ((dy > 0f && _cam.transform.position.y + dy > _y) || (dy < 0f && _cam.transform.position.y + dy < _y))
            {
                dy = _y - _cam.transform.position.y;
            }
            if ((dz > 0f && _cam.orthographicSize + dz > _z) || (dz < 0f && _cam.orthographicSize + dz < _z))
            {
                dz = _z - _cam.orthographicSize;
            }
                        
            _cam.transform.Translate(dx, dy, 0f);
            _cam.orthographicSize += dz;

            if (Mathf.Approximately(dx, 0) && Mathf.Approximately(dy, 0) && Mathf.Approximately(dz, 0))
            {
                _finished = true;
                // Just in case because camera drifts due to incomplete float point stability
                _cam.transform.Translate(
                    _x - _cam.transform.position.x,
                    _y - _cam.transform.position.y,
                    0f);
            }
        }
        // If transition is finished or not set
        if (transitionTime == 0f || Time.time - _time > transitionTime)
        {
            if (!_finished)
            {
                _finished = true;
                // Just in case because camera drifts due to incomplete float point stability
                _cam.transform.Translate(
                    _x - _cam.transform.position.x,
                    _y - _cam.transform.position.y,
                    0f);
            }
        }
    }

    void CorrectCamCoordinates(float x, float y, float z, out float newx, out float newy)
    {
        if (_cam == null || _bg == null)
        {
            newx = 0f;
            newy = 0f;
            return;
        }

        float halfWidth = z * _cam.aspect;
        float halfHeight = z;

        Vector3 bgpos = _bg.transform.position;
        Vector3 halfbgsize = _bg.GetCollider().size * 0.5f;

        // These conditions are not exclusive in cases when aspect ratio and location
        // may result in the change of both coordinates
        newx = x;
        newy = y;

        if (x - halfWidth < bgpos.x - halfbgsize.x)
        {
            newx = bgpos.x - halfbgsize.x + halfWidth;
        }
        if (x + halfWidth > bgpos.x + halfbgsize.x)
        {
            newx = bgpos.x + halfbgsize.x - halfWidth;
        }
        if (y + halfHeight > bgpos.y + halfbgsize.y)
        {
            newy = bgpos.y + halfbgsize.y - halfHeight;
        }
        if (y - halfHeight < bgpos.y - halfbgsize.y)
        {
            newy = bgpos.y - halfbgsize.y + halfHeight;
        }
    }

    public override void Apply()
    {
        base.Apply();
        _bg = GameState.GetCurBG();
        ZoomIn();
    }

    public override bool HasFinished()
    {
        return _finished;
    }
}

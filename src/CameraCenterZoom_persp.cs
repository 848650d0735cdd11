using UnityEngine;

public class CameraCenterZoom_persp : SpecialEffect
{
#region Private Data

    // 1x1 units; "center" of zoom
        ScriptSceneController _bg;

    // In percents - how much should it zoom 0.1f is 10%
        public float zoomRatio;

    // Saved camera Z, for zooming back
        float _camOldZ;

    // Smooth transition time control
        float _time;

    // Camera
        Camera _cam;

    // Target camera coordinates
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
        _camOldZ = _cam.transform.position.z;

        if (zoomRatio > 1f) { zoomRatio = 0f; }

        // Depht by which to move the camera (with zoomed FOV)
        float dz = 0f;

        if (_bg)
        {
            dz = (_bg.transform.position.z - _camOldZ) * zoomRatio;
        }

        // FOV up-down (/2 for half-angle) in radians, tan() of which is area width for
        // a range of 1
        float tanFov = Mathf.Tan(Mathf.Deg2Rad * (_cam.fieldOfView * 0.5f));
        float dx = 0f;

        // Target camera Z
        _z = _cam.transform.position.z + dz;

        // If we have a background - move the camera ...
        if (_bg)
        {
            // How much the camera can move in X
            dx = (_bg.transform.position.z - _z) * tanFov * _cam.aspect;
        }
        // ... otherwise - center the camera at middle of the world
        else
        {
            // How much the camera can move in X
            dx = -_z * tanFov * _cam.aspect;
        }

        float newx = 0f, newy = 0f;
        Vector3 camPos = transform.position;
        
        CorrectCamCoordinates(camPos.x + dx * 0.1f, camPos.y, _z, out newx, out newy);

        // Moving the camera
        if (transitionTime == 0f)
        {
            _cam.transform.Translate(
                newx - _cam.transform.position.x,
                newy - _cam.transform.position.y,
                dz);
        }
        // "Zoom" transition
        else
        {
            _x = newx;
            _y = newy;
            
            _dx = (newx - _cam.transform.position.x) / transitionTime;
            _dy = (newy - _cam.transform.position.y) / transitionTime;
            _dz = (_z - _cam.transform.position.z) / transitionTime;
            
            _time = Time.time;
        }
    }

    void ZoomOut()
    {
        if (_camOldZ == 0f || !_cam)
        {
            return;
        }

        float newx = 0f, newy = 0f;

        CorrectCamCoordinates(_cam.transform.position.x, _cam.transform.position.y,
            _camOldZ, out newx, out newy);

        _cam.transform.Translate(
            newx - _cam.transform.position.x,
            newy - _cam.transform.position.y,
            _camOldZ - _cam.transform.position.z);

        _camOldZ = 0f;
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
            if ((dz > 0f && _cam.transform.position.z + dz > _z) || (dz < 0f && _cam.transform.position.z + dz < _z))
            {
                dz = _z - _cam.transform.position.z;
            }

            
            _cam.transform.Translate(dx, dy, dz);
        }
        // If transition is finished or not set
        if (transitionTime == 0f || Time.time - _time > transitionTime)
        {
            _finished = true;
        }
    }

    void CorrectCamCoordinates(float x, float y, float z, out float newx, out float newy)
    {
        if (!_cam || !_bg)
        {
            newx = 0f;
            newy = 0f;
            return;
        }

        // FOV up-down (/2 for half-angle) in radians, tan() of which is area width for
        // a range of 1
        float tanFov = Mathf.Tan(Mathf.Deg2Rad * (_cam.fieldOfView * 0.5f));

        float halfWidth = 0;
        float halfHeight = 0;

        // Vector from camera to the middle of bg
        Vector3 bgpos = Vector3.zero;
        Vector3 halfbgsize = Vector3.zero;


        if (_bg)
        {
            halfWidth = (_bg.transform.position.z - z) * tanFov * _cam.aspect;
            halfHeight = (_bg.transform.position.z - z) * tanFov;

            bgpos = _bg.transform.position;
            halfbgsize = _bg.GetCollider().size * 0.5f;
        }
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

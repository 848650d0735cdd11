/*
 * Runs the on-screen inventory. In NEUTRAL state it draws a corner button that switches to
 * INVENTORY. In INVENTORY state it slides in a panel, lays out owned items in a scrollable grid,
 * and offers exit and phone buttons. Update turns touch drags into the shared scroll offset,
 * advances the slide animation and completes a pending close once the animation ends. OnGUI reads
 * that same offset and the layout rectangles that CalculateAreas fixes at Awake. Items are added
 * through a queue that a coroutine drains, loading item data first when needed, so IsLoadingItems
 * tells callers when the list has caught up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptInventory : MonoBehaviour
{
    /// <summary>
    /// Owned entries. Each InventoryObject pairs an item id and quantity with its loaded object and
    /// a GUI style showing its icon.
    /// </summary>
    public ObjectList items;
    /// <summary>
    /// An addition waiting in _addQueue: the item id and its quantity.
    /// </summary>
    private struct AddedItem
    {
        public int id;
        public int q;
    }
    private ScriptInventoryObject _curItem;
    public Rect buttonArea;
    public Texture2D buttonTexture;
    public Texture2D smsTexture;
    public Rect inventoryExitArea;
    public Texture2D inventoryExitTexture;
    public Rect phoneArea;
    public Rect inventoryItemArea;
    public Texture2D inventoryItemTexture;
    /// <summary>
    /// Cell width and gap, both as fractions of the usable grid width. A value of 0.1 with a 400 px
    /// grid gives 40 px cells and 40 px gaps.
    /// </summary>
    public float itemWidth = 0.1f;
    public float itemSpace = 0.1f;
    private Vector2 _scroll = Vector2.zero;
    private Vector2 _prevScroll = Vector2.zero;
    /// <summary>
    /// Handle of the last scroll one-shot, -1 before any has played. A new scroll sound only starts
    /// once this one has finished.
    /// </summary>
    private int _scrollSound = -1;
    /// <summary>
    /// Largest vertical scroll offset, recomputed in OnGUI from the grid height.
    /// </summary>
    float _scrollMax = 1;
    /// <summary>
    /// Where and when the current touch began, used to tell taps from drags.
    /// </summary>
    private Vector2 _touchStart = Vector2.zero;
    private float _touchTime = 0.0f;
    bool _enabled = true;
    private Queue<AddedItem> _addQueue;
    /// <summary>
    /// True while ItemAdder is draining the queue, so AddItem starts at most one coroutine at a
    /// time.
    /// </summary>
    bool _itemsLoading = false;

    private enum State
    {
        NOINV, INV, ITEM
    }

    /// <summary>
    /// Drives the panel's slide animation. _leaving marks a close that is waiting for the animation
    /// to end.
    /// </summary>
    private InterfaceToggler _toggler;
    private bool _leaving;

    /// <summary>
    /// Screen-space rectangles that CalculateAreas derives from the fractional public areas.
    /// </summary>
    private Rect _buttonTextureAreaCalc;
    private Rect _buttonAreaCalc;
    private Rect _invArea;
    private Rect _invTexCoords;
    private Rect _invExitArea;
    private Rect _invPhoneArea;
    private Rect _itemArea;
    /// <summary>
    /// Content rectangle of the item scroll view, sized each frame from the item count.
    /// </summary>
    private Rect _itemArea_act;
    private Rect _itemRect;
    private Rect _qRect;
    private GUIStyle _qStyle;
    private GUIStyle _bStyle;
    private GUIStyle _exitStyle;

    /// <summary>
    /// Seconds for the phone glow to fade fully in or out. _glowDelta is the alpha change per
    /// second and flips sign at 0 and at 1.
    /// </summary>
    float _glowTime = 3.0f;
    Rect _glowRect;
    float _glowAlpha;
    float _glowDelta;

    void Awake()
    {
        CalculateAreas();
        
        _qStyle = new GUIStyle();
        _qStyle.normal.textColor = Color.white;
        _qStyle.font = BottomDialogBlueDefaultParams.Instance.defaultTextFont;
        _bStyle = new GUIStyle();
        _bStyle.normal.background = buttonTexture;
        _exitStyle = new GUIStyle();
        _exitStyle.normal.background = inventoryExitTexture;

        // The toggler slides over the full panel rectangle, so CalculateAreas must run before the
        // toggler is built.
        _toggler = new InterfaceToggler(_invArea, BottomDialogBlueDefaultParams.Instance.interfaceToggleTime, InterfaceToggler.Direction.TOP_TO_BOTTOM);
        _leaving = false;

        _scroll = Vector2.zero;
        _scrollMax = 1f;
        _touchStart = Vector2.zero;
        _touchTime = 0.0f;

        // Starts closed and silent, which puts the game into NEUTRAL state without the closing
        // sound.
        CloseInventory(true, true);
        // This disables the Unity component itself, not _enabled. Unity skips Update and OnGUI
        // until other code enables the component again.
        enabled = false;

        _addQueue = new Queue<AddedItem>();
        _itemsLoading = false;
    }

    void Update()
    {
        if (!_enabled) return;
        if (Input.touchCount > 0)
        {
            Touch t = Input.touches[0];
            // Recording the start of every touch lets TouchIsNotADrag measure how far the touch
            // has moved and for how long.
            if (t.phase == TouchPhase.Began)
            {
                _touchStart = t.position;
                _touchTime = Time.time;
            }
            // Drags scroll only while the inventory is open, and the offset is kept between 0 and
            // _scrollMax.
            if (t.phase == TouchPhase.Moved && GameState.Instance.state == GameState.State.INVENTORY)
            {
                _scroll.y += t.deltaPosition.y;
                _scroll.y = Mathf.Clamp(_scroll.y, 0.0f, _scrollMax);
                if (_scroll.y < 0.0f)
                    _scroll.y = 0.0f;
            }
        }

        // A scroll sound plays when the offset changed since the last frame and the previous sound
        // has finished. Continuous dragging therefore gives back-to-back sounds rather than
        // overlapping ones.
        if (!Mathf.Approximately(_prevScroll.y, _scroll.y) && SoundManager.Instance.OneshotFinished(_scrollSound))
        {
            _scrollSound = SoundManager.Instance.PlayOneShot(SoundCfg.Instance.inventoryScroll, _scrollSound);
        }
        _prevScroll = _scroll;

        // While the slide animation runs it is advanced here. Once it has finished, a close
        // started with instant false is completed here.
        if (_toggler != null)
        {
            if (!_toggler.HasFinished())
            {
                _toggler.Update();
            }
            else
            {
                if (_leaving)
                {
                    FinishClosing();
                }
            }
        }

        // The glow alpha ping-pongs between 0 and 1. With _glowTime 3 the delta is 1/3 per second,
        // so each fade takes 3 seconds. Until OpenInventory sets the delta it is 0, and the alpha
        // stays put.
        _glowAlpha += _glowDelta * Time.deltaTime;
        if (_glowAlpha>1.0f)
        {
            _glowAlpha = 1.0f;
            _glowDelta = -_glowDelta;
        }
        else if (_glowAlpha<0.0f)
        {
            _glowAlpha = 0.0f;
            _glowDelta = -_glowDelta;
        }
    }

    /// <summary>
    /// Runs only from Awake, so the layout reflects the screen size at that moment.
    /// </summary>
    void CalculateAreas()
    {
        // The panel uses the upper half of its texture, which gives an aspect ratio of 2:1.
        _invTexCoords.x = 0.0f;
        _invTexCoords.y = 0.5f;
        _invTexCoords.width = 1.0f;
        _invTexCoords.height = 0.5f;
        
        float invAR = _invTexCoords.width / _invTexCoords.height;

        float sw = Screen.width;
        float sh = Screen.height;

        // Fits the 2:1 panel inside the screen. At 1920x1080 the height-based width of 2160 is too
        // wide, so the panel becomes 1920x960. At 2400x1080 it becomes 2160x1080.
        if ((sh * invAR) > sw)
        {
            _invArea.width = sw;
            _invArea.height = sw / invAR;
        }
        else
        {
            _invArea.width = sh * invAR;
            _invArea.height = sh;
        }
        
        // The panel is right-aligned at the top of the screen. A 2400 px wide screen with a 2160
        // px panel gives x = 240.
        _invArea.x = sw - _invArea.width;
        _invArea.y = 0.0f;

        _invExitArea.x = _invArea.x + inventoryExitArea.x * _invArea.width;
        _invExitArea.y = _invArea.y + inventoryExitArea.y * _invArea.height;
        _invExitArea.width = inventoryExitArea.width * _invArea.width;
        _invExitArea.height = inventoryExitArea.height * _invArea.height;
        // The x computed from the fraction is replaced, so the exit button sits flush against the
        // right screen edge.
        _invExitArea.x = sw - _invExitArea.width;

        // The inventory button uses the exit button's width as a square texture area. Only the top
        // half of that square is clickable.
        _buttonTextureAreaCalc = _invExitArea;
        _buttonTextureAreaCalc.height = _buttonTextureAreaCalc.width;
        _buttonAreaCalc = _buttonTextureAreaCalc;
        _buttonAreaCalc.height /= 2.0f;

        _itemArea.x = _invArea.x + inventoryItemArea.x * _invArea.width;
        _itemArea.y = _invArea.y + inventoryItemArea.y * _invArea.height;
        _itemArea.width = inventoryItemArea.width * _invArea.width;
        _itemArea.height = inventoryItemArea.height * _invArea.height;

        _invPhoneArea.x = _invArea.x + phoneArea.x * _invArea.width;
        _invPhoneArea.y = _invArea.y + phoneArea.y * _invArea.height;
        _invPhoneArea.width = phoneArea.width * _invArea.width;
        _invPhoneArea.height = phoneArea.height * _invArea.height;
        // The glow is a square as tall as the phone button, centred on it vertically and shifted
        // left by about a quarter of its width.
        _glowRect.height = _invPhoneArea.height;
        _glowRect.width = _glowRect.height;
        _glowRect.x = _invPhoneArea.x - _glowRect.width * 0.251f; 
        _glowRect.y = _invPhoneArea.y + _invPhoneArea.height / 2f - _glowRect.height / 2f;  
    }

    /// <summary>
    /// Fills a rectangle with one solid colour by building a 1x1 texture from that colour on each
    /// call.
    /// </summary>
    void DrawBox(Rect rc, Color cl)
    {
        GUIStyle box = new GUIStyle();
        Texture2D texOne = new Texture2D(1, 1);
        texOne.SetPixel(0, 0, cl);
        texOne.Apply();
        box.normal.background = texOne;

        GUI.Box(rc, GUIContent.none, box);
    }

    void OnGUI()
    {
        if (!_enabled) return;
        if (GameState.Instance.state!=GameState.State.INVENTORY && GameState.Instance.state!=GameState.State.NEUTRAL) return;
        // In NEUTRAL state only the open button exists. It has no style, so only the texture drawn
        // underneath it is visible.
        if (GameState.Instance.state == GameState.State.NEUTRAL)
        {
            if (buttonTexture != null)
                GUI.DrawTexture(_buttonTextureAreaCalc, buttonTexture, ScaleMode.ScaleToFit);
            if (GUI.Button(_buttonAreaCalc, GUIContent.none, GUIStyle.none))
            {
                OpenInventory();
            }
        }
        else if (GameState.Instance.state == GameState.State.INVENTORY)
        {
            // During the slide animation only the moving panel is drawn, with no buttons.
            if (_toggler != null && !_toggler.HasFinished())
            {
                if (BottomDialogBlueDefaultParams.Instance.invPhoneCall != null)
                {
                    GUI.DrawTextureWithTexCoords(_toggler.GetCurRect(), BottomDialogBlueDefaultParams.Instance.invPhoneCall, _invTexCoords);
                }
                return;
            }
            // Between the end of the close animation and Update calling FinishClosing, nothing is
            // drawn.
            if (_leaving)
                return;
            if (BottomDialogBlueDefaultParams.Instance.invPhoneCall != null)
            {
                GUI.DrawTextureWithTexCoords(_invArea, BottomDialogBlueDefaultParams.Instance.invPhoneCall, _invTexCoords);
            }
            if (GUI.Button(_invExitArea, GUIContent.none, GUIStyle.none))
            {
                CloseInventory(false);
            }
            // A working phone gets a pulsing glow driven by _glowAlpha, and a broken phone gets a
            // static glow. GUI.color's alpha is reset to 1 afterwards, so later drawing is
            // unaffected.
            if ((!ScriptPhoneItem.broken && BottomDialogBlueDefaultParams.Instance.phoneGlow != null) || 
                (ScriptPhoneItem.broken && BottomDialogBlueDefaultParams.Instance.brokenPhoneGlow != null))
            {
                if (!ScriptPhoneItem.broken)
                {
                    Color clr = GUI.color;
                    clr.a = _glowAlpha;
                    GUI.color = clr;
                    GUI.DrawTexture(_glowRect, BottomDialogBlueDefaultParams.Instance.phoneGlow);
                    clr.a = 1;
                    GUI.color = clr; 
                }
                else
                {
                    GUI.DrawTexture(_glowRect, BottomDialogBlueDefaultParams.Instance.brokenPhoneGlow);
                }
                            
            }
            ScriptPhoneItem phone = ScriptPhoneItem.Instance;
            if (GUI.Button(_invPhoneArea, GUIContent.none, GUIStyle.none))
            {
                // A working phone opens its own screen. A broken phone instead runs the first
                // excuse dialog whose conditions are met, closing the inventory instantly first,
                // and does nothing if no excuse qualifies.
                if (phone != null)
                {
                    if (!ScriptPhoneItem.broken)
                        phone.EnableElement(true);
                    else
                    {
                        if (phone.brokenPhoneExcuses != null)
                        {
                            bool worked = false;
                            for (int z = 0; z < phone.brokenPhoneExcuses.Length && !worked; z++)
                                if (phone.brokenPhoneExcuses[z] != null && phone.brokenPhoneExcuses[z].ConditionsMet())
                                {
                                    worked = true;
                                    CloseInventory();
                                    phone.brokenPhoneExcuses[z].EnableElement(true);
                                }
                        }
                    }
                }
            }

            // The grid width leaves room for the vertical scrollbar of the current skin.
            _itemArea_act.x = 0;
            _itemArea_act.y = 0;
            GUIStyle verticScroll = GUI.skin.verticalScrollbar;
            float deltax = (verticScroll.fixedWidth - verticScroll.padding.left + 1);
            _itemArea_act.width = _itemArea.width - deltax;

            float w = itemWidth * _itemArea_act.width;
            float h = w;
            float hSep = itemSpace * _itemArea_act.width;
            float vSep = itemSpace * _itemArea_act.width;
            int cnt = items.list.Count;
            // hq is how many cells fit in a row: one cell plus as many cell-and-gap pairs as
            // remain. With a width of 400 and 40 px cells and gaps, (400-40)/80 = 4.5 floors to 4,
            // giving 5 per row. Twelve items then need 3 rows, and an empty list still reserves 1
            // row.
            int hq = Mathf.FloorToInt((_itemArea_act.width - w) / (w + hSep)) + 1;
            int vq = Mathf.CeilToInt((float)cnt / hq);
            if (vq == 0) vq = 1;

            // Each row takes one cell height plus one gap, so 3 rows of 40 px cells and 40 px gaps
            // are 240 px tall. _scrollMax is the amount by which this exceeds the visible area.
            _itemArea_act.height = vq * (vSep + h);

            _scrollMax = _itemArea_act.height - _itemArea.height;

            _scroll = GUI.BeginScrollView(_itemArea, _scroll, _itemArea_act);

            int i = 0, j = 0;
            _itemRect.x = j * (w + hSep);
            _itemRect.y = i * (h + vSep);
            _itemRect.width = w;
            _itemRect.height = h;
            for (int p = 0; p < items.list.Count; p++)
            {
                _itemRect.x = j * (w + hSep);
                _itemRect.y = i * (h + vSep);
                _itemRect.width = w;
                _itemRect.height = h;

                // Item buttons use their icon style. A release that ended a drag is ignored, so
                // scrolling does not activate items.
                if (GUI.Button(_itemRect, GUIContent.none, items.list[p].style))
				{
					if(TouchIsNotADrag())
						ActivateItem(items.list[p].obj);
				}
				// Counts above 1 are printed in the top-left quarter of the cell.
				if (items.list[p].quantity > 1)
				{
					_qRect.x = _itemRect.x + (0.0f * _itemRect.width);
					_qRect.y = _itemRect.y + (0.0f * _itemRect.height);
					_qRect.width = 0.5f * _itemRect.width;
					_qRect.height = 0.5f * _itemRect.height;
					GUI.Label(_qRect, items.list[p].quantity.ToString(), _qStyle);
				}
                // Fills the grid row by row: after hq cells the column resets and the row
                // advances.
                j++;
                if (j == hq)
                {
                    j = 0;
                    i++;
                }
            }
            GUI.EndScrollView();

            // Invisible buttons cover the shared screen button areas. Pressing one takes no
            // action.
            for (int c = 0; c < ScriptDialogFrameReply.screenCount; c++)
            {
                if (GUI.Button(ScriptDialogFrameReply.screenButtons[c], GUIContent.none, GUIStyle.none))
                {
                    continue;
                }
            }
        }
    }

    public void OpenInventory()
    {
        GameState.SetState(GameState.State.INVENTORY);
        SoundManager.Instance.PlayOneShot(SoundCfg.Instance.inventoryOpen);

        if (_toggler != null)
        {
            _toggler.Start(true);
        }

        // The glow restarts from transparent and fades in over _glowTime seconds.
        _glowAlpha = 0.0f;
        _glowDelta = 1.0f / _glowTime;
    }

    /// <summary>
    /// Remembers the item so that FinishClosing can disable it later, then enables it.
    /// </summary>
    void ActivateItem(ScriptInventoryObject item)
    {
        _curItem = item;
        item.EnableElement(true);
    }
	
	/// <summary>
	/// Counts a touch as a tap when it stayed within about 22 px of its start (squared distance
	/// below 500) and is under half a second old. With no touches, such as mouse input, the test
	/// always passes.
	/// </summary>
	bool TouchIsNotADrag()
	{
		if(Input.touches.Length > 0)
			return (((Input.touches[0].position - _touchStart).sqrMagnitude) < 500) && (Time.time - _touchTime < 0.5f);
		else
			return true;
	}

    /// <summary>
    /// Adds to the first entry whose loaded item has the same id. An id not found is queued
    /// instead, and ItemAdder is started if it is not already running, so the new entry appears
    /// later, possibly after loading.
    /// </summary>
    public void AddItem(int item, int quantity = 1)
    {
        bool found = false;
        for (int i = 0; !found && i < items.list.Count; ++i)
        {
            if (items.list[i].obj != null && items.list[i].obj.id == item)
            {
                items.list[i].quantity += quantity;
                found = true;
            }
        }
        if (!found)
        {
            AddedItem info;
            info.id = item;
            info.q = quantity;
            _addQueue.Enqueue(info);
            if (!_itemsLoading)
                StartCoroutine(ItemAdder());
        }
    }

    /// <summary>
    /// Drains the queue one entry at a time. New entries queued by AddItem during a load are picked
    /// up by the same loop.
    /// </summary>
    IEnumerator ItemAdder()
    {
        _itemsLoading = true;
        while (_addQueue.Count > 0)
        {
            AddedItem it = _addQueue.Dequeue();
            ScriptInventoryObject io = Items.Instance.GetItem(it.id);
            // An id that gained an entry in the meantime, for example from an earlier queued
            // addition, is merged through AddItem. An item that Items already holds gets a new
            // entry at once.
            if (HaveItem(it.id, 0))
                AddItem(it.id, it.q);
            else if (io != null)
            {
                InventoryObject o = new InventoryObject();
                o.quantity = it.q;
                o.id = it.id;
                o.obj = io;
                o.style = new GUIStyle();
                o.style.normal.background = o.obj.inventoryIcon;
                items.list.Add(o);
            }
            else
            {
                // Waits for the item to load and then one more frame. An item that still cannot be
                // found is logged and dropped.
                yield return StartCoroutine(Items.Instance.LoadItem(it.id));

                yield return null;

                InventoryObject o = new InventoryObject();
                o.quantity = it.q;
                o.id = it.id;
                o.obj = Items.Instance.GetItem(o.id);
                if (o.obj == null)
                {
                    Debug.Log("ITEMADDER : null item meh");
                    continue;
                }
                o.style = new GUIStyle();
                o.style.normal.background = o.obj.inventoryIcon;
                items.list.Add(o);
            }
        }
        _itemsLoading = false;
    }

    /// <summary>
    /// Acts only on the first entry with this id. Removing at least its quantity deletes the entry
    /// and unloads the item; otherwise the count drops. An id that is not present is ignored.
    /// </summary>
    public void RemoveItem(int item, int quantity = 1)
    {
        for (int i = 0; i < items.list.Count; ++i)
            if (items.list[i].obj.id == item)
            {
                if (items.list[i].quantity <= quantity)
                {
                    Items.Instance.UnloadItem(items.list[i].obj.id);
                    items.list.RemoveAt(i);
                }
                else
                    items.list[i].quantity -= quantity;
				return;
            }
    }

    public bool IsLoadingItems()
    {
        return _itemsLoading;
    }

    /// <summary>
    /// True when the first entry with this id holds at least quantity, so passing 0 tests only for
    /// presence. The loop increments i once more after the match, which makes i - 1 the matching
    /// index.
    /// </summary>
    public bool HaveItem(int item, int quantity)
    {
        bool found = false;
        int i = 0;
        for( ; i < items.list.Count && !found; i++ )
        {
            if (items.list[i].obj.id == item)
            {
                found = true;
            }
        }
        if (found)
            if (items.list[i - 1].quantity < quantity)
                found = false;
        return found;
    }

    /// <summary>
    /// instant closes at once. Otherwise the panel slides out and Update calls FinishClosing when
    /// the animation ends. silent applies only to the instant path.
    /// </summary>
    public void CloseInventory(bool instant = true, bool silent = false)
    {
        if (instant)
            FinishClosing(silent);
        else
        {
            _leaving = true;
            if (_toggler != null)
            {
                _toggler.Start(false);
            }
        }
    }

    /// <summary>
    /// Completes a close: disables the last activated item, returns the game to NEUTRAL, and plays
    /// the close sound unless silent is set.
    /// </summary>
    public void FinishClosing(bool silent = false)
    {
        _leaving = false;
        if (_curItem != null)
        {
            _curItem.EnableElement(false);
        }
        GameState.SetState(GameState.State.NEUTRAL);
        if (!silent)
        {
            SoundManager.Instance.PlayOneShot(SoundCfg.Instance.inventoryClose);
        }
    }

    static ScriptInventory _inst;
    /// <summary>
    /// Lazily found on the main camera, and added there if missing. Returns null when there is no
    /// main camera.
    /// </summary>
    public static ScriptInventory Instance
    {
        get
        {
            if (!_inst)
            {
                if (Camera.main == null) { return null; }
                _inst = Camera.main.GetComponent<ScriptInventory>();
                if (!_inst)
                    _inst = Camera.main.gameObject.AddComponent<ScriptInventory>();
            }
            return _inst;
        }
    }
}

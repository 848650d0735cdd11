/*
 * Runs one dialogue frame. On Awake it gathers its direct child items and overlays, takes the
 * first boxed text child and every animation-player child, and looks for a holder on its parent.
 * Enabling works only in dialogue, phone call, inventory or cutscene state. It then plays the
 * frame's sound, registers the frame as active, applies the overlays, fades the phone signal and
 * turns on the skip controls. The children themselves are switched on later, from Update, once the
 * base's _efFinished flag is set. Animation replay counts are stretched once to fill the text's
 * duration, and disabling turns the children off and clears the active frame.
 */
using System.Collections.Generic;
using System.Security;
using UnityEngine;

public class ScriptDialogBaseRootItem : ScriptCondtionalEntityBase
{
    public SoundContainerRandom sound;

    /// <summary>
    /// Only direct children that carry a ScriptDialogBaseChildItem are listed; grandchildren are
    /// never enabled by this frame.
    /// </summary>
    protected List<ScriptDialogBaseChildItem> _children;
    /// <summary>
    /// Holder found on the parent transform; it stays null when the frame has no parent or the
    /// parent lacks the component.
    /// </summary>
    protected ScriptDialogHolder _hold;
    protected bool _enabled;
    /// <summary>
    /// First child that is a ScriptDialogTextBoxed; later text children are ignored for timing,
    /// skipping and phone fades.
    /// </summary>
    protected ScriptDialogTextBoxed _text;
    protected List<AnimationPlayer> _anims;
    /// <summary>
    /// Set after the replay counts have been rewritten, so SetAnimationSpeed changes them at most
    /// once per component lifetime.
    /// </summary>
    private bool _modifiedAnim;

    protected List<SetOverlay> _ovrs;

    protected override void Awake()
    {
        base.Awake();

        _children = new List<ScriptDialogBaseChildItem>();
        Transform parent = transform.parent;
        if (parent != null)
        {
            _hold = parent.GetComponent<ScriptDialogHolder>();
        }
        _ovrs = new List<SetOverlay>();
        // A child can supply both a dialogue item and an overlay; each component type is looked up
        // separately.
        for (int i = 0; i < gameObject.transform.childCount; ++i)
        {
            Transform item = gameObject.transform.GetChild(i);
            ScriptDialogBaseChildItem elem = item.gameObject.GetComponent<ScriptDialogBaseChildItem>();
            if (elem != null)
            {
                _children.Add(elem);
            }
            SetOverlay ovr = item.gameObject.GetComponent<SetOverlay>();
            if (ovr != null)
            {
                _ovrs.Add(ovr);
            }
        }
        _anims = new List<AnimationPlayer>();
        AnimationPlayer a = null;
        for (int i = 0; i < _children.Count; ++i)
        {
            // Keeps the first match, since later iterations skip the cast once _text is set.
            if (_text == null)
            {
                _text = _children[i] as ScriptDialogTextBoxed;
            }
            a = _children[i] as AnimationPlayer;
            if (a != null)
            {
                _anims.Add(a);
                a = null;
            }
        }
    }

    public override bool EnableElement(bool bEnable)
    {
        if (bEnable)
        {
            // Outside the allowed game states the frame refuses to open and reports failure to the
            // caller.
            if (!CheckState())
            {
                return false;
            }

            _enabled = bEnable;
            if (base.EnableElement(bEnable))
            {
                if (sound != null && sound.clips != null)
                {
                    SoundManager.Instance.PlayOneShot(sound);
                }

                // The frame becomes the active dialogue frame before the overlays run, so
                // RestoreState can later clear it only if it still owns that slot.
                SetState();
                if (_ovrs != null)
                {
                    for (int i = 0; i < _ovrs.Count; ++i)
                    {
                        _ovrs[i].ApplyCondition();
                    }
                }

                // The phone signal fades in for a phone call with a contact, but fades out when
                // the speaker's name equals the fixed name in the comparison.
                if (_hold != null && _text != null && PhoneSignalRenderer.Instance.enabled)
                {
                    PhoneCall phone = _hold as PhoneCall;
                    if (phone != null && phone.contact != null)
                    {
                        if (_text.Name != "Oliver")
                        {
                            PhoneSignalRenderer.Instance.FadeIn();
                        }
                        else
                        {
                            PhoneSignalRenderer.Instance.FadeOut();
                        }
                    }
                }
                // Centered text frames and object descriptions never turn on the skip controls.
                if (!(this is CenteredTextFrame) && !(this is ScriptObjectDescription))
                    ScriptDialogSkipParams.Instance.EnableElement(true);

                return true;
            }
            return false;
        }

        // The disable path always returns true, whatever the base reports.
        base.EnableElement(bEnable);

        _enabled = bEnable;
        // Children are switched off right away, unlike enabling, which waits for Update.
        EnableFrame(bEnable);
        RestoreState();
        ScriptDialogSkipParams.Instance.EnableElement(false);

        return true;
    }

    protected override void Update()
    {
        if (PhantomActive)
        {
            return;
        }

        base.Update();

        // Clearing _enabled first makes the children get enabled exactly once per opening, not on
        // every frame.
        if (_efFinished && _enabled)
        {
            _enabled = false;
            EnableFrame(true);
        }

        if (_text != null && _anims.Count > 0 && _text.Finished()) // правки анимации (если текст закончился, а мы даже анимацию не закончили)
        {
            for (int i = 0; i < _anims.Count; ++i)
            {
                if (!_anims[i].IsAtLastAnimation())
                {
                    _anims[i].SetLastAnimation();
                }
            }
        }

        // When the text is done during a phone call the signal indicator is faded out, and this
        // repeats on every Update while that holds.
        if (_hold != null && _text != null && _text.Finished() && PhoneSignalRenderer.Instance.enabled)
        {
            PhoneSignalRenderer.Instance.FadeOut();
        }
    }

    protected virtual void EnableFrame(bool bEnable)
    {
        for (int i = 0; i < _children.Count; ++i)
        {
            // A child is toggled only when its own conditions pass; a destroyed child is skipped
            // by the Unity null test.
            if (_children[i] && _children[i].ConditionsMet())
            {
                _children[i].EnableElement(bEnable);
            }
        }

        if (bEnable == true)
        {
            SetAnimationSpeed();
        }
    }

    protected void SetAnimationSpeed()
    {
        // With no children, or after a successful earlier run, the replay counts are left as they
        // are.
        if (_children == null || _children.Count == 0 || _modifiedAnim)
        {
            return;
        }
        AnimationPlayer a = null;
        if (_text != null && _anims.Count > 0)
        {
            // Target time is the text's duration; each player's fixed-count entries are subtracted
            // from it, and the remainder is filled by repeating the second-to-last entry.
            float needed_anim_time = _text.GetDuration();
            float cur_fps = 0; // материал для вычисления текущего количества времени анимации
            int cur_frames = 0;


            for (int i = 0; i < _anims.Count; ++i)
            {
                a = _anims[i];
                needed_anim_time = _text.GetDuration();
                // An entry with an empty animation list is skipped, but any null entry or clip
                // aborts the whole pass without setting _modifiedAnim, so it is retried on the
                // next enable.
                if (a == null || a.animations.Length == 0)
                    continue;

                for (int k = 0; k < a.animations.Length; k++) //проверка на правильное заполнение префаба
                {
                    if (a.animations[k] == null || a.animations[k].animation == null)
                    {
                        return;
                    }
                }
                a.animations[a.animations.Length - 1].numberOfReplays = 0; // not necessary

                // плюсуем все
                for (int j = 0; j < a.animations.Length - 2; ++j) // не трогаем последний duplicate_last, последний и предпоследний, они должны быть именно циклическими
                {
                    if (a.animations[j].numberOfReplays != 0)
                    {
                        cur_frames = a.animations[j].numberOfReplays * a.animations[j].animation.frames.Length;
                        // An fps of about zero is treated as 2 so the division stays finite.
                        cur_fps = a.animations[j].animation.fps;
                        if (Mathf.Approximately(cur_fps, 0))
                        {
                            cur_fps = 2;
                        }
                        needed_anim_time -= cur_frames / (cur_fps);
                    }
                }
                if (a.animations.Length > 1) // условие оставлено для пустых префабов
                {
                    // Example: text of 10 s, entry 0 replays 2 times over 4 frames at 8 fps,
                    // taking 1 s and leaving 9 s. Entry 1 is 6 frames at 12 fps, or 0.5 s, so it
                    // gets ceil(9 / 0.5) = 18 replays.
                    int last_index = a.animations.Length - 2;
                    cur_frames = a.animations[last_index].animation.frames.Length;
                    cur_fps = a.animations[last_index].animation.fps;
                    if (Mathf.Approximately(cur_fps, 0))
                    {
                        cur_fps = 2;
                    }
                    float one_cur_anim_time = cur_frames / cur_fps;
                    a.animations[last_index].numberOfReplays = Mathf.CeilToInt(needed_anim_time / one_cur_anim_time); // должно автоматом разворачиваться в пользу циклического

                }

            }
            _modifiedAnim = true;
        }
    }

    protected virtual bool CheckState()
    {
        // These four states are the only ones in which a frame may open; subclasses can override
        // the set.
        return GameState.Instance.state == GameState.State.DIALOG || GameState.Instance.state == GameState.State.PHONECALL || GameState.Instance.state == GameState.State.INVENTORY || GameState.Instance.state == GameState.State.CUTSCENE;
    }




    protected virtual void RestoreState()
    {
        // Clears the active slot only if this frame still holds it, so a newer frame that has
        // already registered is not cleared.
        if (GameState.GetActiveDialogFrame() == this)
        {
            GameState.SetActiveFrame(null);
        }
    }

    protected virtual void SetState()
    {
        {
            GameState.SetActiveFrame(this);
        }
    }

    public bool SkipFrameToEnd()
    {
        if (_text != null)
        {
            // Delegates to the text; with no text child, skipping does nothing and reports false.
            return _text.HandleScreenClick();
        }

        return false;
    }
    public bool checkFrameFinished()
    {
        if (_text != null)
        {
            // A frame without a text child never reports itself finished.
            return _text.Finished();
        }
        return false;
    }
}

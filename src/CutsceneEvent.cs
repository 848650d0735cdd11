/*
 * One step of a cutscene: Play applies every non-null modifier, then starts every non-null action,
 * and HasFinished reports when all of them are done. Completion is judged by the FadeInOut,
 * EyesOpenCloseEffect or AnimationPlayer component on each piece, or else by its GameObject having
 * become inactive. Preload lets LocationFadeIn modifiers that name a location prepare ahead of
 * time.
 */
using System.Xml.Serialization;
using UnityEngine;

public class CutsceneEvent : ScriptCondtionalEntityBase
{
    #region public members

    public ScriptCondtionalEntityBase[] actions;

    public ScriptConditionModify[] modifiers;

    #endregion


    #region interface

    public void Play()
    {
        // With neither array set nothing runs, and HasFinished then returns true at once.
        if (actions == null && modifiers == null)
            return;

        if (modifiers != null)
        {
            // Modifiers are applied before any action starts.
            for (int i = 0; i < modifiers.Length; i++)
            {
                ScriptConditionModify mod = modifiers[i];
                if(mod != null)
                    mod.ApplyCondition();
            }
        }

        if(actions != null)
        {
            for (int i = 0; i < actions.Length; i++)
            {
                ScriptCondtionalEntityBase act = actions[i];
                if (act != null)
                {
                    // Dialog-frame actions go through ProcessNext, and its result code is ignored;
                    // all other actions are simply enabled.
                    if (!(act is ScriptNextDialogFrame))
                        act.EnableElement(true);
                    else
                    {
                        ScriptNextDialogFrame sndf = act as ScriptNextDialogFrame;
                        sndf.ProcessNext(true);
                    }

                }
            }
        }
    }

    /// <summary>
    /// Returns false at the first piece still running; null entries are ignored.
    /// </summary>
    public bool HasFinished()
    {
        if (modifiers != null)
        {
            for (int i = 0; i < modifiers.Length; i++)
            {
                if (modifiers[i] == null) continue;
                FadeInOut fio = modifiers[i].GetComponent<FadeInOut>();
                EyesOpenCloseEffect eoc = modifiers[i].GetComponent<EyesOpenCloseEffect>();

                // A modifier that carries both components is judged by its FadeInOut alone.
                if (fio != null)
                {
                    if (!fio.HasFinished())
                    {
                        return false;
                    }
                }
                else if (eoc != null)
                {
                    if (!eoc.HasFinished())
                        return false;
                }
                else
                {
                    if (modifiers[i].gameObject.activeInHierarchy)
                        return false;
                }
            }
        }

        if (actions != null)
        {
            for (int i = 0; i < actions.Length; i++)
            {
                if (actions[i] == null) continue;
                AnimationPlayer an = actions[i].GetComponent<AnimationPlayer>();
                if (an != null)
                {
                    if (!an.HasFinished())
                        return false;

                    // Each finished animation is disabled here. Because Cutscene polls every
                    // frame, this repeats on later polls until all pieces are done.
                    an.EnableElement(false);
                }
                else
                {
                    // An action without an AnimationPlayer counts as done once its GameObject is
                    // inactive in the hierarchy.
                    if (actions[i].gameObject.activeInHierarchy)
                        return false;
                }
            }
        }

        return true;
    }

    public void Preload()
    {
        print("Preloading event!");
        if (modifiers != null)
        {
            for (int i = 0; i < modifiers.Length; i++)
            {
                if (modifiers[i] == null) continue;
                LocationFadeIn mod = modifiers[i].GetComponent<LocationFadeIn>();
                if (mod != null && mod.location.Length > 0)
                {
                    mod.Preload();
                }
            }
        }
    }

    #endregion
}

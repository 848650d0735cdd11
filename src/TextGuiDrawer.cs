/*
 * Reveals Text one visible character at a time at cps characters per second, driven by repeated
 * UpdateText calls, and plays a typing sound on letters and digits. Markup that begins with '#' is
 * copied whole together with what follows it, so it never appears half-typed. End jumps straight
 * to the full text and plays a closing sound.
 */
using UnityEngine;

/// <summary>
/// Simple type-text cutscene
/// </summary>
public class TextGuiDrawer
{
    public string Text = string.Empty;
    public float cps;
    private string CurrentOut = string.Empty;
    private float _curTime = 0;
    private float _timeForCharacter;

    private float _prevCallTime = 0;

    public SoundCfg.TypeType typeSound;
    private SoundContainerRandom _sound = null;
    private int _soundPlayer = -1;

    /// <summary>
    /// A cps of 0 finishes at once through End; otherwise, for example, cps 20 gives 0.05 s per
    /// character. Start must run before UpdateText, which relies on _timeForCharacter.
    /// </summary>
    public void Start()
    {
        CurrentOut = string.Empty;
        _curTime = 0;
        if (!Mathf.Approximately(cps, 0)) _timeForCharacter = 1.0f / cps;
        else
        {
            End();
        }
        _prevCallTime = 0;
        _sound = SoundCfg.Instance.GetTypeSound(typeSound);
    }

    public void End()
    {
        CurrentOut = Text;
        SoundManager.Instance.PlayOneShot(SoundCfg.Instance.
            typingAbruptEnding);
    }

    public bool IsFinished()
    {
        return CurrentOut == Text;
    }

    /// <summary>
    /// The first call after Start only records the time, because _prevCallTime is still 0. Time
    /// then accumulates until one character's worth has passed, after which at most one visible
    /// character is added and the accumulator resets, so a slow frame never adds several
    /// characters.
    /// </summary>
    public int UpdateText()
    {
        if (Text != CurrentOut)
        {
            if (!Mathf.Approximately(_prevCallTime, 0))
                _curTime += Time.time - _prevCallTime;
            _prevCallTime = Time.time;
            if (_curTime > _timeForCharacter
                || Mathf.Approximately(_curTime, _timeForCharacter))
            {
                _curTime = 0;

                // Copies each '#' together with what follows it: one character if that is !, n, x
                // or i, otherwise a run of up to 8 letters or digits. Example: "#nope" copies only
                // "#n", and "#abc d" copies "#abc"; consecutive markers repeat the loop.
                while (CurrentOut.Length < Text.Length
                       && Text[CurrentOut.Length] == '#'
                       && Text.Length > CurrentOut.Length)
                {
                    CurrentOut += Text[CurrentOut.Length];
                    if (Text.Length <= CurrentOut.Length)
                        break;
                    if (Text[CurrentOut.Length] == '!' || Text[CurrentOut.Length] == 'n' || Text[CurrentOut.Length] == 'x' || Text[CurrentOut.Length] == 'i')
                    {
                        CurrentOut += Text[CurrentOut.Length];
                    }
                    else if (char.IsLetterOrDigit(Text[CurrentOut.Length]))
                    {
                        for (int i = 0; i < 8
                                        && Text.Length > CurrentOut.Length
                                        && char.IsLetterOrDigit(
                                            Text[CurrentOut.Length]);
                             ++i)
                            CurrentOut += Text[CurrentOut.Length];
                    }
                }

                if (Text.Length > CurrentOut.Length
                    && Text[CurrentOut.Length] != '#')
                {
                    CurrentOut += Text[CurrentOut.Length];
                }

				// A new typing sound starts only after the previous one-shot has finished, and
				// only when the character just revealed is a letter or digit.
				if (_sound != null
					&& (char.IsLetterOrDigit(CurrentOut[CurrentOut.Length - 1]))
					&& SoundManager.Instance.OneshotFinished(_soundPlayer))
				{
					_soundPlayer = SoundManager.Instance.PlayOneShot(_sound, _soundPlayer);
				}
            }
        }


        return CurrentOut.Length;
    }

    public string GetCurrentText()
    {
        return CurrentOut;
    }
}

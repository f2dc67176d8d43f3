// Stand-in for Adventure Creator's speech and conversations: Dialog, Speech, SpeechOptions, SpeechManager, SpeechLine, Conversation, ButtonDialog (AC stand-in; see README).
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace AC
{
    public partial class SpeechOptions
    {
        public bool isBackground;
        public bool noAnimation;
        public bool preventSkipping;
        public bool displayForever;
    }

    // One line being spoken: it lives for a time from its text length (speech manager's screenTimeFactor, at least minimumDisplayTime) unless shown forever, until ended.
    public partial class Speech
    {
        public readonly Char speaker;
        public readonly string text;
        public readonly string log;
        public readonly int lineID;
        public bool isBackground;
        public bool isAlive = true;
        public bool continueFromSpeech;
        public readonly bool preventSkipping;
        public readonly bool noAnimation;
        public readonly float displayDuration;
        public float elapsed;

        public Speech(Char speaker, string text, int lineID, SpeechOptions options)
        {
            options = options ?? new SpeechOptions();
            this.speaker = speaker;
            this.lineID = lineID;
            log = text ?? "";
            isBackground = options.isBackground;
            preventSkipping = options.preventSkipping;
            noAnimation = options.noAnimation;
            Match m = Regex.Match(log, @"\[expression:([^\]]*)\]");
            if (m.Success && speaker != null)
            {
                speaker.SetExpression(speaker.GetExpressionID(m.Groups[1].Value));
            }
            // Every bracketed token is dropped here, so a [var:...] token shows nothing. Adventure
            // Creator instead replaces such tokens with the variable's value.
            this.text = Regex.Replace(log, @"\[[^\]]*\]", "").Trim();
            SpeechManager sm = KickStarter.speechManager;
            bool forever = options.displayForever || (sm != null && sm.displayForever);
            float factor = sm != null ? sm.screenTimeFactor : 0.1f;
            float minimum = sm != null ? sm.minimumDisplayTime : 1f;
            displayDuration = forever ? -1f : Mathf.Max(minimum, this.text.Length * factor);
        }

        public bool displayForever { get { return displayDuration < 0f; } }

        public Char GetSpeakingCharacter() { return speaker; }

        public CursorIconBase GetActivePortrait()
        {
            return speaker != null ? speaker.GetPortrait() : null;
        }

        public bool HasExpired { get { return !displayForever && elapsed >= displayDuration; } }

        // Ends the line (continueFromSpeech tells a waiting action to go on).
        public void EndMessage(bool continueFromSpeech = false)
        {
            this.continueFromSpeech = continueFromSpeech;
            isAlive = false;
        }
    }

    // Runs the speech lines: StartDialog passes the line through the speaker's ProcessSpeech, makes a Speech and raises OnStartSpeech; each frame lines age and, when done, are removed with OnStopSpeech.
    public partial class Dialog : MonoBehaviour
    {
        public List<Speech> speechList = new List<Speech>();

        public Speech StartDialog(Char speaker, string text, int lineID = -1, SpeechOptions options = null)
        {
            options = options ?? new SpeechOptions();
            if (speaker != null)
            {
                // A character says one line at a time.
                foreach (Speech old in speechList.ToArray())
                {
                    if (old.speaker == speaker)
                    {
                        EndSpeech(old, false);
                    }
                }
                text = speaker.ProcessSpeech(text);
            }
            Speech speech = new Speech(speaker, text, lineID, options);
            speechList.Add(speech);
            if (KickStarter.eventManager != null)
            {
                KickStarter.eventManager.Call_OnStartSpeech(speech, speaker, speech.text, lineID);
            }
            return speech;
        }

        void EndSpeech(Speech speech, bool continueFromSpeech)
        {
            speech.EndMessage(continueFromSpeech);
            if (speechList.Remove(speech) && KickStarter.eventManager != null)
            {
                KickStarter.eventManager.Call_OnStopSpeech(speech.speaker);
            }
        }

        public void KillDialog(bool stopCharacter, bool forceMenusOff, SpeechMenuLimit speechMenuLimit = SpeechMenuLimit.All, SpeechMenuType speechMenuType = SpeechMenuType.All, string limitToCharacters = "")
        {
            foreach (Speech speech in speechList.ToArray())
            {
                if (speechMenuLimit == SpeechMenuLimit.BlockingOnly && speech.isBackground) continue;
                if (speechMenuLimit == SpeechMenuLimit.BackgroundOnly && !speech.isBackground) continue;
                if (speechMenuType == SpeechMenuType.CharactersOnly && speech.speaker == null) continue;
                if (speechMenuType == SpeechMenuType.NarrationOnly && speech.speaker != null) continue;
                if (speechMenuType == SpeechMenuType.SpecificCharactersOnly || speechMenuType == SpeechMenuType.AllExceptSpecificCharacters)
                {
                    bool named = speech.speaker != null && System.Array.IndexOf((limitToCharacters ?? "").Split(';'), speech.speaker.name) >= 0;
                    if (named != (speechMenuType == SpeechMenuType.SpecificCharactersOnly)) continue;
                }
                EndSpeech(speech, false);
            }
        }

        public void EndSpeechByCharacter(Char character)
        {
            foreach (Speech speech in speechList.ToArray())
            {
                if (speech.speaker == character)
                {
                    EndSpeech(speech, false);
                }
            }
        }

        // The speaker of the newest blocking line (or of any line if none blocks); null for narration or silence.
        public Char GetSpeakingCharacter()
        {
            for (int i = speechList.Count - 1; i >= 0; i--)
            {
                if (!speechList[i].isBackground) return speechList[i].speaker;
            }
            return speechList.Count > 0 ? speechList[speechList.Count - 1].speaker : null;
        }

        void Update()
        {
            foreach (Speech speech in speechList.ToArray())
            {
                speech.elapsed += Time.deltaTime;
                if (!speech.isAlive || speech.HasExpired)
                {
                    EndSpeech(speech, speech.continueFromSpeech);
                }
            }
        }
    }

    [System.Serializable]
    public partial class SpeechLine
    {
        public int lineID;
        public string owner = "";
        public string text = "";
    }

    public partial class SpeechManager : ScriptableObject
    {
        public delegate string GetAssetPathAndNameDelegate(SpeechLine speechLine, string language, bool forLipsync = false);

        public bool allowGameplaySpeechSkipping;
        public bool displayForever;
        public float screenTimeFactor = 0.1f;
        public float minimumDisplayTime = 1f;
        public List<string> languages = new List<string> { "Original" };
        public List<SpeechLine> lines = new List<SpeechLine>();
        public string autoSpeechFolder = "Speech/";
        public GetAssetPathAndNameDelegate GetAutoAssetPathAndNameOverride;

        public string AutoSpeechFolder { get { return autoSpeechFolder; } set { autoSpeechFolder = value; } }

        // The line whose text is the given text.
        public SpeechLine GetLine(string text)
        {
            return lines.Find(l => l.text == text);
        }
    }

    [System.Serializable]
    public partial class ButtonDialog
    {
        public int ID;
        public string label = "";
        public int lineID = -1;
        public bool isOn = true;
        public bool hasBeenChosen;
    }

    // A set of dialogue options (IDs from 1); Interact shows them, RunOption picks one by its index.
    public partial class Conversation : MonoBehaviour
    {
        public List<ButtonDialog> options = new List<ButtonDialog>();
        public int lastOption = -1;
        bool active;

        public void Interact()
        {
            // Interact only marks the conversation active in this stub. Adventure Creator also
            // shows the conversation's options in its menu.
            active = true;
        }

        public bool IsActive(bool includeResponses = false) { return active; }

        ButtonDialog GetOption(int id) { return options.Find(o => o.ID == id); }

        public void RenameOption(int id, string label, int lineID)
        {
            ButtonDialog o = GetOption(id);
            if (o != null)
            {
                o.label = label;
                o.lineID = lineID;
            }
        }

        public void SetOptionState(int id, bool flag)
        {
            ButtonDialog o = GetOption(id);
            if (o != null)
            {
                o.isOn = flag;
            }
        }

        // Chooses the option at the index (if on, or forced) and ends the conversation.
        public void RunOption(int slot, bool force = false, bool endConversation = false)
        {
            if (slot < 0 || slot >= options.Count || (!force && !options[slot].isOn))
            {
                return;
            }
            // Choosing an option here only flags it as chosen, records its index and ends the
            // conversation; endConversation is ignored. Adventure Creator also runs the option's
            // ActionList.
            options[slot].hasBeenChosen = true;
            lastOption = slot;
            active = false;
        }
    }
}

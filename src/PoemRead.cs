/*
 * Reads a poem aloud as a cutscene. The parts are grouped into lines, with a new line starting
 * after each separator that contains a newline. Each line is spoken by the player as one dialog
 * while a parallel coroutine plays each part's speech clip in turn. Starting sets cutscene state
 * and the IsPerformingPoem local variable, and ending reverses both, ends the player's speech and
 * destroys this object, whether the end comes normally or through Cancel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AC;
using UnityEngine;

public class PoemRead : MonoBehaviour
{
    /// <summary>
    /// Indexed by a part's position within its line, so it needs at least as many entries as the
    /// longest line has parts.
    /// </summary>
    public List<float> DelaysBetweenParts = new List<float>();
    
    private GVar isPerformingPoem;
    private Coroutine performanceRoutine;
    
    private Sound speechSound;
    private Coroutine audioRoutine;
    
    public void Perform(List<TranslatedText> translatedTexts, List<string> separators)
    {
        speechSound = GetComponent<Sound>();
        performanceRoutine = StartCoroutine(PerformanceRoutine(translatedTexts, separators));
    }

    public void Cancel()
    {
        // Stops the loop first so it cannot reach EndPerformance a second time.
        if (performanceRoutine != null) StopCoroutine(performanceRoutine);
        EndPerformance();
    }

    private IEnumerator PerformanceRoutine(List<TranslatedText> translatedTexts, List<string> separators)
    {
        StartPerformance();
        
        var poemLines = GetPoemLines(translatedTexts, separators);
        foreach (var line in poemLines)
        {
            var text = line.GetText();
            
            audioRoutine = StartCoroutine(PlayLineAudio(line));
            
            // Speak line over poem audio
            var speechOptions = new SpeechOptions { noAnimation = true, displayForever = true };
            // displayForever keeps the text up until it is ended, so the loop below decides when a
            // line is finished.
            var speech = KickStarter.dialog.StartDialog(KickStarter.player, text, -1, speechOptions);

            // The next line starts once the speech has ended, or once the clips are done while
            // NoSpeechTimeout is false; with NoSpeechTimeout true, only the end of the speech
            // moves on.
            while (speech.isAlive && (audioRoutine != null || NoSpeechTimeout))
                yield return null;
            
            // Stops clips still playing when the speech ended early; audioRoutine is reassigned on
            // the next line.
            if (audioRoutine != null) StopCoroutine(audioRoutine);
        }
        
        EndPerformance();
    }

    private static bool NoSpeechTimeout => GlobalVariables.GetVariable("NoSpeechTimeout").BooleanValue;

    private IEnumerator PlayLineAudio(LineRead line)
    {
        foreach (var text in line.Parts)
        {
            // Looks up the clip by the part's line ID and the player object's name; a missing clip
            // is logged and skipped without any wait.
            var audioClip = KickStarter.runtimeLanguages.GetSpeechAudioClip(text.LineID, KickStarter.player.name);
            if (audioClip == null)
            {
                ACDebug.LogWarning($"Poem speech file '{text.LineID}' not found.");
                continue;
            }
            
            speechSound.Play(audioClip, false, 0);
            
            // IndexOf returns the first match, so a part repeated within one line gets the delay
            // of its first position.
            var partIndex = line.Parts.IndexOf(text);
            var delayAfterPart = DelaysBetweenParts[partIndex];
            yield return new WaitForSeconds(audioClip.length + delayAfterPart);
        }
        // Clearing this is how the reading loop learns that the line's audio has finished.
        audioRoutine = null;
    }

    private void StartPerformance()
    {
        KickStarter.stateHandler.StartCutscene();
        
        // Cached here so EndPerformance resets the same variable.
        isPerformingPoem = LocalVariables.GetVariable("IsPerformingPoem");
        isPerformingPoem.BooleanValue = true;
    }
    
    private void EndPerformance()
    {
        isPerformingPoem.BooleanValue = false;
        
        KickStarter.stateHandler.EndCutscene();
        KickStarter.dialog.EndSpeechByCharacter(KickStarter.player);
        
        Destroy(gameObject);
    }

    /// <summary>
    /// Example: separators ",", "\n", "." give lines [part0, part1] and [part2]; a final group with
    /// no newline is still added.
    /// </summary>
    private List<LineRead> GetPoemLines(List<TranslatedText> texts, List<string> separators)
    {
        var lines = new List<LineRead>();
        var currentLine = new LineRead();

        for (var i = 0; i < texts.Count; i++)
        {
            currentLine.Add(texts[i], separators[i]);

            if (!separators[i].Contains("\n"))
                continue;
            
            lines.Add(currentLine);
            currentLine = new LineRead();
        }

        if (currentLine.Parts.Count > 0)
            lines.Add(currentLine);
        
        return lines;
    }
    
    private class LineRead
    {
        public readonly List<TranslatedText> Parts = new List<TranslatedText>();
        /// <summary>
        /// Parallel to Parts: entry i is the separator that follows part i.
        /// </summary>
        public readonly List<string> Separator = new List<string>();

        public void Add(TranslatedText text, string separator)
        {
            Parts.Add(text);
            Separator.Add(separator);
        }
        
        public string GetText()
        {
            var text = "";
            for (var i = 0; i < Parts.Count; i++)
            {
                var translated = Parts[i];
                var separator = Separator[i];
                // Tokens are converted for the current language before the separator is appended;
                // newlines in separators are kept here.
                text += AdvGame.ConvertTokens(translated.GetTranslatedText(), Options.GetLanguage()) + separator;
            }

            return text;
        }
    }
}

/*
 * Simulates a computer memory that fills with random bytes as the boot timer runs, while some
 * ranges hold fixed strings for a time. Update turns the BootTimeElapsed variable, capped at 30
 * seconds, into whole ticks of TickRate seconds. For each tick not yet processed, it first expires
 * due locks and then rewrites random runs of cells. A fixed seed, which Reset restores, means the
 * same number of ticks draws the same random sequence, so the contents follow elapsed boot time
 * rather than frame timing.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using AC;

public class DormComputerMemory : MonoBehaviour
{
    public AC.Variables ComputerVariables;
    public SimulatedMemory Memory {get; private set;} = new SimulatedMemory();
    public float TickRate = 1f;
    public float OddsOfChanging = 0.2f;
    public int ChangeMaxLength = 10;
    private const int RandomSeed = 1988;

    private readonly List<LockedMemory> lockedMemory = new List<LockedMemory>();

    private System.Random random;
    private float lastElapsedSteps = 0;
    private GVar elapsedVariable;
    /// <summary>
    /// This reads 0 until Start has looked up the variable, so a lock made before then is stamped
    /// with start time 0.
    /// </summary>
    private float ElapsedTime => elapsedVariable?.FloatValue ?? 0;

    private void Start() {
        elapsedVariable = ComputerVariables.GetVariable("BootTimeElapsed");
        random = new System.Random(RandomSeed);
    }

    public void Reset() {
        random = new System.Random(RandomSeed);
        Memory = new SimulatedMemory();
        lockedMemory.Clear();
        lastElapsedSteps = 0;
    }

    /// <summary>
    /// The duration is in boot-timer seconds; a lock with a duration of 0 or less never expires.
    /// </summary>
    public void SetLockedMemoryString(int startRow, int startColumn, string stringData, float duration) {
        LockedMemory memory = new LockedMemory() {
                StartRow = startRow, 
                StartColumn = startColumn, 
                Data = stringData, 
                StartTime = ElapsedTime,
                Duration = duration
            };
        lockedMemory.Add(memory);

        Memory.SetLockedMemory(startRow, startColumn, stringData);
    }
    public void SetLockedMemoryHex(int startRow, int startColumn, string stringData, float duration) {
        stringData = Utility.ConvertHexStringToCharacters(stringData);
        SetLockedMemoryString(startRow, startColumn, stringData, duration);
    }

    public void Update() {
        float safeTime = BootupProgress.GetSafeElapsedTime(ElapsedTime);
        // Example: with TickRate 1, a time of 3.7 s and 1 step already done, steps is 3, so two
        // ticks run, timed at 2 s and 3 s. If the timer goes back, deltaElapsed is negative, no
        // tick runs, and lastElapsedSteps drops to the new value.
        float steps = Mathf.Floor(safeTime / TickRate);
        float deltaElapsed = steps - lastElapsedSteps;
        for(int i = 0; i < deltaElapsed; i++) {
            float elapsedTime = (lastElapsedSteps + i + 1) * TickRate;

            UpdateLockedMemory(elapsedTime);
            RandomlyUpdate();
        }
        lastElapsedSteps = steps;
    }

    private void UpdateLockedMemory(float time) {
        int i = 0;
        while(i < lockedMemory.Count) {
            LockedMemory memory = lockedMemory[i];
            if(memory.IsExpired(time)) {
                // Cells are unlocked only if no other remaining lock has the same start and
                // length, so a duplicate lock keeps them fixed until it expires too.
                if(lockedMemory.All(x => x == memory || !x.UsesSameMemory(memory))) {
                    Memory.UnlockMemory(memory.StartRow, memory.StartColumn, memory.Data.Length);
                }
                lockedMemory.RemoveAt(i);
            } else {
                i++;
            }
        }
    }

    private void RandomlyUpdate() {
        bool isAltering = RandomWithOdds();
        int remainingLength = 0;
        // A run starts on a cell with odds OddsOfChanging and writes that cell and the cells after
        // it, carrying across row ends, for RandomInt(ChangeMaxLength) cells. A length of 3 writes
        // 3 cells, and a length of 0 writes only the start cell. Locked cells are skipped by
        // SetMemory, but they still use up a random draw.
        for(int r = 0; r < SimulatedMemory.Rows; r++) {
            for(int c = 0; c < SimulatedMemory.Columns; c++) {
                if(!isAltering && RandomWithOdds(OddsOfChanging)) {
                    remainingLength = RandomInt(ChangeMaxLength);
                    isAltering = true;
                } else if(isAltering && remainingLength <= 0) {
                    isAltering = false;
                }
                if(isAltering) {
                    Memory.SetMemory(r, c, random.Next(0, 256));
                    remainingLength--;
                }
            }
        }
    }

    private int RandomInt(int max) {
        return random.Next(0, max);
    }

    private bool RandomWithOdds(float odds = 0.5f) {
        // With odds 0.2, this is Next(0, 5) == 0, a 1-in-5 chance. The division is truncated, so
        // odds of 0.3 give 1 in 3, and odds above 1 give Next(0, 0), which is always 0 and
        // therefore always true.
        return random.Next(0, (int)(1f/odds)) == 0;
    }
}

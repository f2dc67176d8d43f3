/*
 * Holds a 14 × 12 grid of integer cells, stored row-major in one array where index = row × 12 +
 * column. Ordinary writes skip locked cells. SetLockedMemory writes a string's character codes and
 * locks those cells until UnlockMemory releases them. IntArrayEqualityComparer compares arrays
 * element by element and backs MemoryEquals.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class IntArrayEqualityComparer : IEqualityComparer<int[]>
{
    public bool Equals(int[] x, int[] y)
    {
        if(x == null && y == null) {
            return true;
        } else if(x == null || y == null) {
            return false;
        } else if(x.Length != y.Length) {
            return false;
        }
        for(int i = 0; i < x.Length; i++) {
            if(x[i] != y[i]) {
                return false;
            }
        }
        return true;
    }

    public int GetHashCode(int[] obj)
    {
        if (obj == null) {
            throw new System.ArgumentNullException(nameof(obj));
        }

        int hash = 17;
        foreach (int value in obj)
        {
            // Example: [1, 2] hashes to (17 × 23 + 1) × 23 + 2 = 9018; long arrays wrap around
            // under the default unchecked arithmetic.
            hash = hash * 23 + value.GetHashCode();
        }
        return hash;
    }
}
public class SimulatedMemory
{
    public const int Rows = 14;
    public const int Columns = 12;
    public const int MemorySize = Rows * Columns;
    public static int GetIndex(int startRow, int startColumn) {
        // Example: row 2, column 3 gives 27. There is no bounds check, so a column past 11 lands
        // in the next row.
        return startRow * Columns + startColumn;
    }

    private readonly int[] memory = new int[MemorySize];
    private readonly HashSet<int> lockedMemory = new HashSet<int>();
    private readonly IntArrayEqualityComparer comparer = new IntArrayEqualityComparer();

    public int GetValue(int row, int column) {
        return memory[GetIndex(row, column)];
    }
    public int GetValue(int index) {
        return memory[index];
    }

    public bool MemoryEquals(SimulatedMemory other) {
        return comparer.Equals(memory, other.memory);
    }

    public void CopyState(SimulatedMemory source) {
        // Only the values are copied; this instance's lock set is left as it is.
        System.Array.Copy(source.memory, memory, MemorySize);
    }

    public void SetMemory(int row, int column, int data) {
        int index = GetIndex(row, column);
        if(!lockedMemory.Contains(index)) {
            memory[index] = data;
        }
    }

    public void SetLockedMemory(int startRow, int startColumn, string data) {
        for(int i = 0; i < data.Length; i++) {
            // Indices run on from the start cell into the following rows; for example, a
            // 5-character string at row 0, column 10 covers indices 10 to 14. An index past 167
            // throws, after that index has already been added to the lock set.
            int index = GetIndex(startRow, startColumn) + i;
            lockedMemory.Add(index);
            memory[index] = data[i];
        }
    }

    public void UnlockMemory(int startRow, int startColumn, int length) {
        for(int i = 0; i < length; i++) {
            // Removing an index that isn't locked does nothing, and cells shared by overlapping
            // locks are freed for all of them.
            lockedMemory.Remove(GetIndex(startRow, startColumn) + i);
        }
    }
}

/*
 * Contract for notes with a settable sub-page, count, enum entries and type.
 */
using System.Collections.Generic;

public interface INotes
{
    int SubPage { get; set; }

    int AllCount { get; }

    List<System.Enum> GetAll();

    eNoteType GetNoteType();
}

/*
 * Turns attribute-marked methods into catalogued data APIs that read and write TestNote rows
 * through the inherited _repository. GetNote, FindNotes and ListNotes are select methods, and
 * ListNotes hands its work to FindNotes. SaveNote and TouchNote are action methods with logging
 * on. TouchNote reads the note first and only then writes the caller's identity name into it.
 * NoteRequest carries a note's id and body into these calls, and UploadedFile holds a file's text
 * as bytes in memory.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ellano.Data.Expressions;
using Ellano.Platform.Data;
using Ellano.Platform.DataSources.Attributes;
using Ellano.Platform.Managers;
using Tests.EllanoPlatform;

namespace Tests.DataApiExecution
{
    /// <summary>
    /// Request body for the note APIs: ListNotes reads only Body, while SaveNote joins NoteId and
    /// Body into the stored text.
    /// </summary>
    public class NoteRequest : BaseRequest
    {
        public string NoteId { get; set; }
        public string Body { get; set; }
    }

    /// <summary>
    /// A manager whose methods the execution tests register (RefreshDataApis) and run as data APIs:
    /// notes in ellanotest_notes, written with the identity that runs them.
    /// </summary>
    public class ExecutionTestManager : BaseManager
    {
        [SelectMethod(ApiName = "Get note", PackageName = "test", AppName = "exec", ModuleName = "notes", MethodName = "get",
            UniqueName = "test_exec_notes_get", HasIdValue = true)]
        public SelectResponse<TestNote> GetNote(SelectRequest request, string noteId)
        {
            // The count is passed as 1 for this single-id lookup, whatever Get returns.
            return SelectResponse<TestNote>.CreateSuccessResponse("", _repository.Get<TestNote>(request, noteId), 1);
        }

        [SelectMethod(ApiName = "Find notes", PackageName = "test", AppName = "exec", ModuleName = "notes", MethodName = "find",
            UniqueName = "test_exec_notes_find", ParamName1 = "body")]
        public SelectResponse<List<TestNote>> FindNotes(SelectRequest request, string text)
        {
            // Filter adds an exact equality on the body column to the caller's request, so the
            // list holds only notes whose body equals text; the request object itself keeps that
            // filter afterwards.
            request.Filter(Exp.EqString("body", text));
            var notes = _repository.GetList<TestNote>(request);
            return SelectResponse<List<TestNote>>.CreateSuccessResponse("", notes, notes.Count);
        }

        [SelectMethod(ApiName = "List notes", PackageName = "test", AppName = "exec", ModuleName = "notes", MethodName = "list",
            UniqueName = "test_exec_notes_list")]
        public SelectResponse<List<TestNote>> ListNotes(SelectRequest request, NoteRequest note)
        {
            // Passes the same request on with the NoteRequest's Body, so the result is exactly
            // FindNotes' result; NoteId is not used here.
            return FindNotes(request, note.Body);
        }

        [ActionMethod(ApiName = "Save note", PackageName = "test", AppName = "exec", ModuleName = "notes", MethodName = "save",
            UniqueName = "test_exec_notes_save", ParamName1 = "id", EnableLog = true)]
        public ActionResponse SaveNote(ActionRequest request, string noteId, NoteRequest note, FileInfo file)
        {
            // Body is NoteId, Body and the file's whole text joined by colons: NoteId "n1", Body
            // "hi" and a file holding "x" store "n1:hi:x". __IsNewEntity marks the row as new, and
            // the file is read from disk by its full path.
            _repository.Save(request, new TestNote { __Id = noteId, __IsNewEntity = true, Body = note.NoteId + ":" + note.Body + ":" + File.ReadAllText(file.FullName) });
            return ActionResponse.CreateSuccessResponse("Saved", noteId);
        }

        [ActionMethod(ApiName = "Touch note", PackageName = "test", AppName = "exec", ModuleName = "notes", MethodName = "touch",
            UniqueName = "test_exec_notes_touch", ParamName1 = "id", EnableLog = true)]
        public ActionResponse TouchNote(ActionRequest request, string noteId)
        {
            // The lookup needs a select request, so one is derived from the action request.
            var note = _repository.Get<TestNote>(SelectRequest.FromRequest(request), noteId);
            if (note == null)
            {
                // No note with that id gives error code "404" and nothing is saved.
                return ActionResponse.CreateErrorResponse("404", "Note " + noteId + " not found");
            }
            // The body is overwritten with the running identity's name, so a test can read back
            // which identity executed the API.
            note.Body = request.Identity.Name;
            _repository.Save(request, note);
            return ActionResponse.CreateSuccessResponse("Touched", noteId);
        }
    }

    /// <summary>
    /// An uploaded file as a form's file collection holds it.
    /// </summary>
    public class UploadedFile
    {
        private readonly byte[] _content;

        public UploadedFile(string fileName, string content)
        {
            FileName = fileName;
            // Content is kept as UTF-8 bytes, so Length counts bytes, not characters: "é" gives a
            // Length of 2.
            _content = Encoding.UTF8.GetBytes(content);
        }

        public string FileName { get; private set; }

        public long Length { get { return _content.Length; } }

        public void CopyTo(Stream stream)
        {
            // Writes the whole content in one call at the stream's current position; the stream is
            // neither flushed nor rewound.
            stream.Write(_content, 0, _content.Length);
        }
    }
}

// Stand-in for the GstarCAD .NET API (namespace Gssoft.Gscad.EditorInput), part of a CAD host program:
// the command line. Messages go to the console, and a keyword prompt is answered with its default.
using System;

namespace Gssoft.Gscad.EditorInput
{
    public class Editor
    {
        internal Editor() { }

        public void WriteMessage(string message) => Console.Write(message);

        /// <summary>Shows the prompt and answers with the default keyword (None when there is no default).</summary>
        public PromptResult GetKeywords(PromptKeywordOptions options)
        {
            var answer = options.Keywords.Default;
            Console.Write($"{options.Message} [{string.Join("/", options.Keywords.Names)}] <{answer}>: {answer}");
            return string.IsNullOrEmpty(answer)
                ? new PromptResult(PromptStatus.None, null)
                : new PromptResult(PromptStatus.OK, answer);
        }
    }

    public class PromptKeywordOptions
    {
        public PromptKeywordOptions(string message) { Message = message; }

        public string Message { get; }
        public bool AllowNone { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
    }

    public class KeywordCollection
    {
        internal System.Collections.Generic.List<string> Names { get; } = new System.Collections.Generic.List<string>();

        public string Default { get; set; }

        public void Add(string keyword) => Names.Add(keyword);
    }

    public enum PromptStatus
    {
        None,
        OK,
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus status, string stringResult)
        {
            Status = status;
            StringResult = stringResult;
        }

        public PromptStatus Status { get; }
        public string StringResult { get; }
    }
}

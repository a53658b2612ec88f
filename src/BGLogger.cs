using System;
using System.Text;

namespace BansheeGz.BGDatabase
{
    /// <summary>
    /// Collects a readable text log, which ToString gives. Each "$" in a format takes the next argument, and what
    /// a section's action logs is indented under its heading.
    /// </summary>
    public class BGLogger
    {
        // Null when the logger keeps nothing.
        private readonly StringBuilder builder;
        private int indent;

        public BGLogger(bool enabled)
        {
            if (enabled) builder = new StringBuilder();
        }

        public void AppendLine(string format, params object[] args) => Append("", format, args);

        public void AppendWarning(string format, params object[] args) => Append("Warning: ", format, args);

        /// <summary>
        /// Logs the warning only when the condition holds, and returns the condition.
        /// </summary>
        public bool AppendWarning(bool condition, string format, params object[] args)
        {
            if (condition) AppendWarning(format, args);
            return condition;
        }

        public void AppendError(BGObject target, string format, params object[] args) => Append("Error [" + target?.Name + "]: ", format, args);

        public void Section(string title, Action action)
        {
            AppendLine("== " + title + " ==");
            Indent(action);
        }

        public void SubSection(Action action, string format, params object[] args)
        {
            AppendLine(format, args);
            Indent(action);
        }

        public override string ToString() => builder?.ToString() ?? "";

        private void Indent(Action action)
        {
            indent++;
            try
            {
                action();
            }
            finally
            {
                indent--;
            }
        }

        private void Append(string prefix, string format, object[] args)
        {
            if (builder == null) return;
            builder.Append(' ', indent * 2).Append(prefix);
            var argIndex = 0;
            foreach (var c in format)
            {
                if (c == '$' && argIndex < args.Length) builder.Append(args[argIndex++]);
                else builder.Append(c);
            }

            builder.AppendLine();
        }
    }
}

/*
 * Tags each message with the category name given at construction and passes it to Logger.Write,
 * which prints that name in brackets before the text.
 */
using System;

namespace Dratavo.Logging
{
    public class LogCategory
    {
        readonly string _name;

        public LogCategory(string name)
        {
            _name = name;
        }

        public void Info(string message) => Logger.Write("INFO", _name, message);

        public void Error(string message, Exception exception) => Logger.Write("ERROR", _name, $"{message}: {exception}");
    }
}

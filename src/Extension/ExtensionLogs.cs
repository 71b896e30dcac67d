using System;
using System.Runtime.CompilerServices;
using System.IO;
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Converters;

namespace Resto.Front.Api.PrivatBankPlugin.Extension
{
    /// <summary>
    /// Logging extensions that prefix each message with the caller's file name, line and member,
    /// which the compiler fills in through the Caller* attributes.
    /// </summary>
    internal static class ExtensionLogs
    {
        #region Static and Readonly Methods
        /// <summary>
        /// ReferenceLoopHandling.Ignore stops self-referencing objects from throwing during
        /// logging. StringEnumConverter writes enum names instead of numbers.
        /// </summary>
        private static readonly JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Formatting = Newtonsoft.Json.Formatting.Indented,
            Converters = new List<JsonConverter> { new StringEnumConverter() }
        };

        /// <summary>
        /// Сериализация объекта
        /// </summary>
        /// <param name="data">Объект</param>
        /// <returns>Строка в формате json</returns>
        private static string Serialize(object data)
        {
            // A null object logs as an empty string, so the text part still appears, followed by a
            // bare colon.
            if(data == null)
            {
                return string.Empty;
            }

            return "\n" + JsonConvert.SerializeObject(data, _jsonSerializerSettings);
        }

        /// <summary>
        /// Формирование сообщения и вызов метода логирования
        /// </summary>
        /// <param name="baseMessage">Повторяющаяся часть сообщения</param>
        /// <param name="content">Содержательная часть сообщения</param>
        /// <param name="logMethod">Метод логирования</param>
        private static void LogMessage(string baseMessage, string content, Action<string> logMethod)
        {
            if (logMethod != null)
            {
                logMethod(baseMessage + " :: " + content);
            }
        }

        /// <summary>
        /// Формирование базового сообщения
        /// </summary>
        /// <param name="functionName">Имя метода</param>
        /// <param name="lineNumber">Номер строки</param>
        /// <param name="filename">Файл с методом</param>
        /// <returns>Сообщение</returns>
        private static string BaseMessage(string functionName, long lineNumber, string filename)
        {
            // Only the file name is kept from the caller path, so build-machine folders stay out
            // of the log. Example: "(File:Helpers.cs , line 342),Function:: TryGetRRN".
            return $"(File:{Path.GetFileName(filename)} , line {lineNumber}),Function:: {functionName}";
        }
        #endregion Static and Readonly Methods

        #region Main Methods
        /// <summary>
        /// Обработка сообщений для уровня Debug
        /// </summary>
        /// <param name="log">Тип логирования</param>
        /// <param name="text">Текст сообщения</param>
        /// <param name="data">Объект</param>
        /// <param name="functionName">Имя метода</param>
        /// <param name="lineNumber">Номер строки</param>
        /// <param name="filename">Файл с методом</param>
        internal static void DebugInfo(this ILog log, string text = "", object data = null, [CallerMemberName] string functionName = "",
            [CallerLineNumber] long lineNumber = 0, [CallerFilePath] string filename = "")
        {
            // Debug-level messages are written through log.Info, so they appear at Info level.
            LogMessage(BaseMessage(functionName, lineNumber, filename), text + ":" + Serialize(data), log.Info);
        }

        /// <summary>
        /// Обработка сообщений для уровня Debug
        /// </summary>
        /// <param name="log">Тип логирования</param>
        /// <param name="text">Текст сообщения</param>
        /// <param name="data">Объект</param>
        /// <param name="functionName">Имя метода</param>
        /// <param name="lineNumber">Номер строки</param>
        /// <param name="filename">Файл с методом</param>
        internal static void DebugWarn(this ILog log, string text = "", object data = null, [CallerMemberName] string functionName = "",
            [CallerLineNumber] long lineNumber = 0, [CallerFilePath] string filename = "")
        {
            LogMessage(BaseMessage(functionName, lineNumber, filename), text + ":\n" + Serialize(data), log.Warn);
        }

        /// <summary>
        /// Обработка сообщений для отображения ошибок
        /// </summary>
        /// <param name="log">Тип логирования</param>
        /// <param name="text">Текст сообщения</param>
        /// <param name="ex">Исключение</param>
        /// <param name="functionName">Имя метода</param>
        /// <param name="lineNumber">Номер строки</param>
        /// <param name="filename">Файл с методом</param>
        internal static void DebugError(this ILog log, string text, Exception ex, [CallerMemberName] string functionName = "",
            [CallerLineNumber] long lineNumber = 0, [CallerFilePath] string filename = "")
        {
            // ex.Message is read without a null check, so a null ex throws here. The ?. on
            // InnerException leaves a blank line when there is no inner exception.
            LogMessage(
                BaseMessage(functionName, lineNumber, filename),
                text + ": " + "ERROR: " + ex.Message + Environment.NewLine + ex.InnerException?.Message + Environment.NewLine + " StackTrace: " + ex?.StackTrace,
                log.Error);
        }

        /// <summary>
        /// Обработка сообщений для отображения ошибок
        /// </summary>
        /// <param name="log">Тип логирования</param>
        /// <param name="errorText">Текст сообщения</param>
        /// <param name="data">Объект</param>
        /// <param name="functionName">Имя метода</param>
        /// <param name="lineNumber">Номер строки</param>
        /// <param name="filename">Файл с методом</param>
        internal static void DebugError(this ILog log, string errorText = "", object data = null, [CallerMemberName] string functionName = "",
            [CallerLineNumber] long lineNumber = 0, [CallerFilePath] string filename = "")
        {
            // errorText is written twice, before and after "ERROR:". The catch blocks pass an
            // Exception, which binds to the other overload because it is the more specific match.
            LogMessage(
                BaseMessage(functionName, lineNumber, filename),
                errorText + ": ERROR: " + errorText + ":\n" + Serialize(data),
                log.Error);
        }
        #endregion Main Methods
    }
}

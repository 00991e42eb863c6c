/*
 * Loads the client error log from an XML file through FileService. If loading throws, it starts
 * with an empty list and tries to write that empty log back. Each failure is written to the Unity
 * console with Debug.Log instead of being passed to the caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Журнал ошибок клиента в файле persistentDataPath (XML).
/// </summary>
internal static class LoggerHelper
{
    private const string ErrorLogFileName = "ErrorLog.xml";

    private static List<string> _errorList = new List<string>();

    internal static bool UseFile;

    internal static bool LoggingToErrorConsole;

    /// <summary>
    /// Загрузить журнал ошибок, при его отсутствии создать пустой.
    /// </summary>
    internal static void InitErrorList()
    {
        var fileService = new FileService(ErrorLogFileName);
        try
        {
            _errorList = fileService.LoadErrorLog();
        }
        catch (Exception e)
        {
            Debug.Log("Журнал ошибок не загружен: " + e.Message);
            // The list is replaced here because a failed load leaves whatever list was held
            // before.
            _errorList = new List<string>();
            try
            {
                // If this save also fails, it is only logged, and the empty in-memory list stays
                // in use.
                fileService.SaveErrorLog(_errorList);
            }
            catch (Exception saveException)
            {
                Debug.Log(saveException);
            }
        }
    }
}

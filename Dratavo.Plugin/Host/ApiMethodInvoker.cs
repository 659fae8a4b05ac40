/*
 * Turns JSON method-call messages into calls on the APIAdpater and sends each result back as a
 * callback tagged with the caller's id and name. At construction it uses reflection to build a
 * name-to-handler table from its own lowercase-named non-public methods, and it warns about API
 * methods that lack a handler. ExecuteMethod deserializes the text, looks up the handler by exact
 * name and invokes it. Each handler reads positional arguments, calls the matching API method and
 * passes a lambda that forwards the API's result to InvokeCallback. Lookup, casting and invocation
 * failures are answered with a failed CallbackResult, so the caller still gets a reply.
 */
using Dratavo.Logging;
using Dratavo.Plugin.Host.Communication;
using Dratavo.Plugin.Host.Protocol;
using Dratavo.Plugin.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Dratavo.Plugin.Host
{
    class ApiMethodInvoker
    {
        readonly APIAdpater _api;
        readonly ISender _sender;
        readonly ManualResetEvent _shutdownToken;

        readonly JsonSerializer _serializer;

        /// <summary>
        /// Filled once by ValidateApiImplementation. It stays null if building it throws, and then
        /// every call is answered as not implemented.
        /// </summary>
        Dictionary<string, MethodInfo> _implementedApiMethods;
    
        public ApiMethodInvoker(APIAdpater api, ISender sender, ManualResetEvent shutdownToken)
        {
            _api = api;
            _sender = sender;
            _shutdownToken = shutdownToken;
            _serializer = JsonSerializer.CreateDefault(new JsonSerializerSettings
            {
                Converters = { new StringEnumConverter() }
            });

            ValidateApiImplementation();
        }

        void ValidateApiImplementation()
        {
            try
            {
                // Handlers are recognized purely by naming: any non-public instance method of this
                // class whose name starts with a lowercase letter becomes callable by that name.
                // Two such methods sharing a name make ToDictionary throw, which lands in the
                // catch below and leaves the table null.
                _implementedApiMethods = GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance)
                                                 .Where(m => char.IsLower(m.Name[0]))
                                                 .ToDictionary(m => m.Name, m => m);

                foreach (var method in _api.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => char.IsLower(m.Name[0])))
                {
                    // Event accessors such as add_X and remove_X also start with a lowercase
                    // letter, so they are excluded explicitly. A missing handler only produces a
                    // warning, and calls to that name are rejected later at dispatch.
                    if (!method.Name.StartsWith("add_") && !method.Name.StartsWith("remove_") && !_implementedApiMethods.ContainsKey(method.Name))
                    {
                        Logger.Warn($"missing implementation of: {method.Name}");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "create implement api's list error");
            }
        }

        public void ExecuteMethod(string messageText)
        {
            try
            {
                // Only failures here, such as malformed JSON or a shape that cannot map to
                // ExecuteMethodMessage, reach the catch below. The overload called next handles
                // its own exceptions.
                var message = JsonConvert.DeserializeObject<ExecuteMethodMessage>(messageText);
                ExecuteMethod(message);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"invalid message: '{messageText}'");
                // Tries to recover the id and name from the raw text, so the caller still gets an
                // error reply despite the parse failure.
                TryToInvokeErrorCallbackFromMessage(messageText, ex);
            }
        }

        /// <summary>
        /// Can also be called directly with an already deserialized message; every outcome after
        /// lookup is answered through InvokeCallback.
        /// </summary>
        public void ExecuteMethod(ExecuteMethodMessage message)
        {
            try
            {
                MethodInfo methodInfo = null;
                // Comparing with true covers both a null table and a name that is not present.
                // Lookup is case-sensitive, so "Init" would not match init.
                if (_implementedApiMethods?.TryGetValue(message.Name, out methodInfo) != true)
                {
                    throw new NotImplementedException();
                }

                // DoNotWrapExceptions lets a handler's own exception reach the catch blocks
                // directly instead of wrapped in a TargetInvocationException. For example, an
                // InvalidCastException from a bad argument arrives unwrapped, so its message is
                // what the caller receives. Handlers only start API work; the success reply is
                // sent later from the API's callback.
                methodInfo.Invoke(this, BindingFlags.DoNotWrapExceptions, null, new object[] { message }, null);
            }
            catch (NotImplementedException nie)
            {
                // A NotImplementedException thrown from inside a handler also lands here, not only
                // an unknown name.
                InvokeCallback(message, new CallbackResult(false, nie.Message));
                Logger.Error(nie, $"method not implemented: '{message.Name}'");
            }
            catch (Exception ex)
            {
                InvokeCallback(message, new CallbackResult(false, ex.Message));
                Logger.Error(ex, $"Execute method error: '{message.Name}' (invalid arguments)");
            }
        }

        void init(ExecuteMethodMessage message) 
        {
            // Args may be null or hold a single options object. A null Args yields null options,
            // while an empty array makes GetValue throw and the call fails.
            object options = message.Args?.GetValue(0);
            _api.init(options, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void migrate(ExecuteMethodMessage message) 
        {
            // The unboxing cast requires the argument to be a bool exactly; a string such as
            // "true" throws and is reported as invalid arguments.
            bool onlyIfRequired = (bool)message.Args[0];
            _api.migrate(onlyIfRequired, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void shutdown(ExecuteMethodMessage message) 
        {
            // Sends no callback. Setting the event releases the host's WaitForExit, which then
            // proceeds to shut down.
            _shutdownToken?.Set();
        }

        void updateAddonsSettings(ExecuteMethodMessage message) 
        {
            // Only the first argument is used; an empty Args makes First throw.
            object properties = message?.Args.First();
            _api.updateAddonsSettings(properties, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void getGameInstances(ExecuteMethodMessage message) 
        {
            if (message.Args?.Length > 0)
            {
                // Every argument becomes a string id with CRLF pairs removed, and null entries
                // become empty strings; for example ["a\r\nb", null] becomes ["ab", ""]. With no
                // arguments at all, the overload that takes no ids is called instead.
                var gameInstanceIds = Array.ConvertAll(message.Args, obj => obj?.ToString().Replace("\r\n", "") ?? string.Empty);
                _api.getGameInstances(gameInstanceIds, res =>
                {
                    InvokeCallback(message, res);
                });
            }
            else
            {
                _api.getGameInstances(res =>
                {
                    InvokeCallback(message, res);
                });
            }
        }

		void getGameInstancesByGame(ExecuteMethodMessage message)
		{
			// Convert.ToInt32 accepts whatever numeric or numeric-string form the argument was
			// deserialized as, unlike a direct cast. A value outside the int range throws
			// OverflowException and is reported as invalid arguments.
			int gameId = Convert.ToInt32(message.Args[0]);

            _api.getGameInstancesByGame(gameId, res =>
            {
                InvokeCallback(message, res);
            });
        }

		void refreshGameInstance(ExecuteMethodMessage message)
		{
			// The direct string cast throws if the argument arrived as a non-string value such as
			// a number, while a null argument passes through as a null id.
			string gameInstanceId = (string)message.Args[0];

            _api.refreshGameInstance(gameInstanceId, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void launchGameInstance(ExecuteMethodMessage message) 
        {
			string gameInstanceId = (string)message.Args[0];

            _api.launchGameInstance(gameInstanceId, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void repairFolderPermissions(ExecuteMethodMessage message)
        {
            string gameInstanceId = (string)message.Args[0];

            _api.repairFolderPermissions(gameInstanceId, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void updateGameInstanceProperties(ExecuteMethodMessage message)
        {
            string gameInstanceId = (string)message.Args[0];
            // Passed on as whatever object the deserializer produced, and its structure is left to
            // the API to interpret.
            object properties = message.Args[1];

            _api.updateGameInstanceProperties(gameInstanceId, properties, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void detectGames(ExecuteMethodMessage message) 
        {
			bool includeOnlyNotAdded = false;

            if(message.Args?.Length > 0)
            {
                // Defaults to false when no argument is sent; when present, it must be a bool.
                includeOnlyNotAdded = (bool)message.Args[0];
			}

            _api.detectGames(includeOnlyNotAdded, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void cancelDetectGames(ExecuteMethodMessage message)
        {
            _api.cancelDetectGames(res =>
            {
                InvokeCallback(message, res);
            });
        }

        void addGameFromPath(ExecuteMethodMessage message) 
        {
            string path = (string)message.Args[0];
            _api.addGameFromPath(path, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void getInstalledAddons(ExecuteMethodMessage message) 
        {
            string gameId = (string)message.Args[0];
            _api.getInstalledAddons(gameId, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void installAddon(ExecuteMethodMessage message) 
        {
            var gameId = (string)message.Args[0];
            // gameId is cast and so must arrive as a string, while the two ids go through
            // Convert.ToInt32 and may be numbers or numeric strings.
            int addonId = Convert.ToInt32(message.Args[1]);
            int fileId = Convert.ToInt32(message.Args[2]);
            _api.installAddon(gameId, addonId, fileId, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void updateAddon(ExecuteMethodMessage message) 
        {
            var gameId = (string)message.Args[0];
            int addonId = Convert.ToInt32(message.Args[1]);
            int fileId = Convert.ToInt32(message.Args[2]);
            _api.updateAddon(gameId, addonId, fileId, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void updateAllAddons(ExecuteMethodMessage message) 
        {
            var gameId = (string)message.Args[0];
            _api.updateAllAddons(gameId, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void uninstallAddon(ExecuteMethodMessage message) 
        {
            var gameId = (string)message.Args[0];
            int addonId = Convert.ToInt32(message.Args[1]);
            _api.uninstallAddon(gameId, addonId, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void updateInstalledAddonProperties(ExecuteMethodMessage message) 
        {
            var gameId = (string)message.Args[0];
            int addonId = Convert.ToInt32(message.Args[1]);
            object properties = message.Args[2];

            _api.updateInstalledAddonProperties(gameId, addonId, properties, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void syncUpdatePreferences(ExecuteMethodMessage message) 
        {
            var gameId = (string)message.Args[0];
            object properties = message.Args[1];

            _api.syncUpdatePreferences(gameId, properties, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void syncGetGroups(ExecuteMethodMessage message) 
        {
            int backupVersion = Convert.ToInt32(message.Args[0]);

            _api.syncGetGroups(backupVersion, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void syncCreateGroup(ExecuteMethodMessage message) 
        {
            var groupCode = (string)message.Args[0];
            var gameId = (string)message.Args[1];

            _api.syncCreateGroup(groupCode, gameId, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void syncJoinGroup(ExecuteMethodMessage message) 
        {
            var groupCode = (string)message.Args[0];
            var backupVersion = Convert.ToInt32(message.Args[1]);
            // Arguments are positional: group code, backup version, then discard flag. A message
            // with fewer than three arguments fails with an index error before the API is called.
            var discardLocalBackup = (bool)message.Args[2];

            _api.syncJoinGroup(groupCode, backupVersion, discardLocalBackup, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void syncLeaveGroup(ExecuteMethodMessage message) 
        {
            var gameId = (string)message.Args[0];
            _api.syncLeaveGroup(gameId, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void syncRemoveComputer(ExecuteMethodMessage message) 
        {
            var gameId = (string)message.Args[0];
            var computerId = (string)message.Args[1];
            _api.syncRemoveComputer(gameId, computerId, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void syncSaveBackup(ExecuteMethodMessage message) 
        {
            var gameId = (string)message.Args[0];
            _api.syncSaveBackup(gameId, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void syncApplySnapshot(ExecuteMethodMessage message) 
        {
            var gameId = (string)message.Args[0];
            _api.syncApplySnapshot(gameId, res =>
            {
                InvokeCallback(message, res);
            });
        }

		void syncRestoreBackup(ExecuteMethodMessage message)
		{
			var gameId = (string)message.Args[0];
            var backupId = (string)message.Args[1];

            _api.syncRestoreBackup(gameId, backupId, res =>
            {
                InvokeCallback(message, res);
            });
        }

		void syncGetComputerName(ExecuteMethodMessage message)
		{
            _api.syncGetComputerName(res =>
            {
                InvokeCallback(message, res);
            });
        }

        void deleteAddonSavedVariables(ExecuteMethodMessage message)
        {
            var gameId = (string)message.Args[0];
            int addonId = Convert.ToInt32(message.Args[1]);
            _api.deleteAddonSavedVariables(gameId, addonId, res =>
            {
                InvokeCallback(message, res);
            });
        }

		void updateClientSessionInfo(ExecuteMethodMessage message)
		{
            object info = message.Args[0];
            _api.updateClientSessionInfo(info, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void updateMinecraftSettings(ExecuteMethodMessage message) 
        {
            // Unlike most handlers, which index Args directly, this one yields null settings for a
            // null Args instead of throwing.
            var settings = message.Args?.GetValue(0);
            _api.updateMinecraftSettings(settings, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftGetTwitchSettings(ExecuteMethodMessage message)
        {
            _api.minecraftGetTwitchSettings(res =>
            {
                InvokeCallback(message, res);
            });
        }

        void getInstalledJavaVersions(ExecuteMethodMessage message)
        {
            // No default here, unlike detectGames: the flag is required and must be a bool.
            var includeBundled = (bool)message.Args[0];
            _api.getInstalledJavaVersions(includeBundled, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftGetInstallState(ExecuteMethodMessage message)
		{
			_api.minecraftGetInstallState(res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftStartInstallingLauncher(ExecuteMethodMessage message)
        {
            _api.minecraftStartInstallingLauncher(res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftIsValidLocation(ExecuteMethodMessage message) 
        {
            var path = (string)message.Args[0];
            _api.minecraftIsValidLocation(path, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftGetDefaultLocation(ExecuteMethodMessage message) 
        {
            _api.minecraftGetDefaultLocation(res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftChangeLocation(ExecuteMethodMessage message) 
        {
            var path = (string)message.Args[0];
            _api.minecraftChangeLocation(path, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftTaskRepairInstallation(ExecuteMethodMessage message)
        {
            _api.minecraftTaskRepairInstallation(res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftGetInstances(ExecuteMethodMessage message)
        {
            _api.minecraftGetInstances(res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftTaskDuplicateModpack(ExecuteMethodMessage message) 
        {
            var guid = (string)message.Args[0];
            _api.minecraftTaskDuplicateModpack(guid, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftTaskLaunchInstance(ExecuteMethodMessage message) 
        {
            // The instance description is forwarded uncast, so any shape is accepted here and
            // checked only by the API.
            var instanceInfo = message.Args[0];
            _api.minecraftTaskLaunchInstance(instanceInfo, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftTaskLaunchVanilla(ExecuteMethodMessage message) 
        {
            var performCloudSync = (bool)message.Args[0];
            _api.minecraftTaskLaunchVanilla(performCloudSync, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void createFolder(ExecuteMethodMessage message) 
        {
            var path = (string)message.Args[0];
            _api.createFolder(path, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void resetChildAddonPreferences(ExecuteMethodMessage message) 
        {
            var guid = (string)message.Args[0];
            _api.resetChildAddonPreferences(guid, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftGetInstancesByModpackId(ExecuteMethodMessage message) 
        {
            var modpackId = Convert.ToInt32(message.Args[0]);
            _api.minecraftGetInstancesByModpackId(modpackId, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftGetInstanceByGuid(ExecuteMethodMessage message) 
        {
            var guid = (string)message.Args[0];
            _api.minecraftGetInstanceByGuid(guid, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftCancelCurrentTask(ExecuteMethodMessage message) 
        {
            var instanceId = (string)message.Args[0];
            _api.minecraftCancelCurrentTask(instanceId, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftTaskCreateModpack(ExecuteMethodMessage message) 
        {
            var projectId = Convert.ToInt32(message.Args[0]);
            var fileId = Convert.ToInt32(message.Args[1]);
            // The name is the third positional argument, after the two numeric ids.
            var name = (string)message.Args[2];
            _api.minecraftTaskCreateModpack(projectId, fileId, name, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftTaskUpdateModpack(ExecuteMethodMessage message)
        {
            var instanceId = (string)message.Args[0];
            var fileId = Convert.ToInt32(message.Args[1]);
            // The flag must be a real bool; a missing third argument throws before any update
            // starts.
            var preserveUserContent = (bool)message.Args[2];
            _api.minecraftTaskUpdateModpack(instanceId, fileId, preserveUserContent, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftTaskDeleteModpack(ExecuteMethodMessage message) 
        {
            var instanceId = (string)message.Args[0];
            var performCloudSync = (bool)message.Args[1];
            _api.minecraftTaskDeleteModpack(instanceId, performCloudSync, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftUpdateInstanceProperties(ExecuteMethodMessage message)
        {
            var instanceId = (string)message.Args[0];
            object properties = message.Args[1];
            _api.minecraftUpdateInstanceProperties(instanceId, properties, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftTaskRepairInstance(ExecuteMethodMessage message)
        {
            var instanceId = (string)message.Args[0];
            _api.minecraftTaskRepairInstance(instanceId, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftTaskCreateCustomInstance(ExecuteMethodMessage message) 
        {
            var instanceInfo = message.Args[0];
            _api.minecraftTaskCreateCustomInstance(instanceInfo, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftTaskImportInstance(ExecuteMethodMessage message) 
        {
            // The path is cast inline, so a non-string argument fails just like the handlers that
            // cast into a local first.
            _api.minecraftTaskImportInstance((string)message.Args[0], res => {
                InvokeCallback(message, res);
            });
        }

        void minecraftUpdateInstanceModloaderVersion(ExecuteMethodMessage message)
        {
            var instanceId = (string)message.Args[0];
            var version = (string)message.Args[1];
            _api.minecraftUpdateInstanceModloaderVersion(instanceId, version, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftUpdateInstalledAddonEnabled(ExecuteMethodMessage message) 
        {
            var instanceId = (string)message.Args[0];
            var projectId = Convert.ToInt32(message.Args[1]);
            var enabled = (bool)message.Args[2];
            _api.minecraftUpdateInstalledAddonEnabled(instanceId, projectId, enabled, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftTaskExportInstance(ExecuteMethodMessage message) 
        {
            var instanceId = (string)message.Args[0];
            var options = message.Args[1];
            _api.minecraftTaskExportInstance(instanceId, options, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftGetExportTree(ExecuteMethodMessage message) 
        {
            var instanceId = (string)message.Args[0];
            _api.minecraftGetExportTree(instanceId, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftGetInstanceCrashlog(ExecuteMethodMessage message) 
        {
            var guid = (string)message.Args[0];
            _api.minecraftGetInstanceCrashlog(guid, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void minecraftTaskSubmitInstanceCrashlog(ExecuteMethodMessage message) 
        {
            var guid = (string)message.Args[0];
            var options = message.Args[1];
            _api.minecraftTaskSubmitInstanceCrashlog(guid, options, res =>
            {
                InvokeCallback(message, res);
            });
        }

        void InvokeCallback(ExecuteMethodMessage message, object result)
        {
            try
            {
                // Id and Name are echoed so the client can pair the reply with its request.
                var responseMessage = new MethodCallbackMessage
                {
                    Id = message.Id,
                    Name = message.Name,
                    result = result
                };

                // Serialization uses the string-enum serializer. Sending is asynchronous, and a
                // send that completes unsuccessfully is only logged, with no retry.
                _sender.SendAsync(JObject.FromObject(responseMessage, _serializer), didSend =>
                {
                    if (!didSend)
                    {
                        Logger.Error($"sending method '{message.Name}' " + $"callback '{message.Id}' error");
                    }
                });
            }
            catch (Exception e)
            {
                // Exceptions while building or serializing the reply are logged and not rethrown,
                // so a failed callback never breaks the dispatch path.
                Logger.Error(e, $"invoke method '{message.Name}' callback '{message.Id}' error");
            }
        }

        void TryToInvokeErrorCallbackFromMessage(string messageText, Exception ex)
        {
            try
            {
                // If the text is not JSON or lacks a numeric id or a name, the parse or cast
                // throws, and the empty catch silently drops the error reply.
                var message = JObject.Parse(messageText);

                var methodMessage = new ExecuteMethodMessage
                {
                    Id = (int)message["id"],
                    Name = (string)message["name"],
                };

                // The original exception message is prefixed with "parse error:" so the caller can
                // tell parse failures from method failures.
                InvokeCallback(methodMessage, new CallbackResult(false, "parse error:" + ex.Message));
            }
            catch
            {
            }
        }
    }
}

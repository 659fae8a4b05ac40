// Stand-in for APIAdpater, the addon-manager core that the plugin host drives. The real core manages games, addons,
// Minecraft and cloud sync against outside servers; this stand-in only lets the host run: each method answers once
// through its callback with the arguments it was given, under their parameter names, so a caller sees what reached the core.

using System;

namespace Dratavo.Plugin.Host
{
    public class APIAdpater : IDisposable
    {
        public event Action<object> gameInstancesChanged;

        public void init(object options, Action<object> callback) => callback(new { options });
        public void migrate(bool onlyIfRequired, Action<object> callback) => callback(new { onlyIfRequired });
        public void updateAddonsSettings(object properties, Action<object> callback) => callback(new { properties });
        public void getGameInstances(string[] gameInstanceIds, Action<object> callback) => callback(new { gameInstanceIds });
        public void getGameInstances(Action<object> callback) => callback(new { });
        public void getGameInstancesByGame(int gameId, Action<object> callback) => callback(new { gameId });
        public void refreshGameInstance(string gameInstanceId, Action<object> callback) => callback(new { gameInstanceId });
        public void launchGameInstance(string gameInstanceId, Action<object> callback) => callback(new { gameInstanceId });
        public void repairFolderPermissions(string gameInstanceId, Action<object> callback) => callback(new { gameInstanceId });
        public void updateGameInstanceProperties(string gameInstanceId, object properties, Action<object> callback) => callback(new { gameInstanceId, properties });
        public void detectGames(bool includeOnlyNotAdded, Action<object> callback) => callback(new { includeOnlyNotAdded });
        public void cancelDetectGames(Action<object> callback) => callback(new { });

        public void addGameFromPath(string path, Action<object> callback)
        {
            gameInstancesChanged?.Invoke(new { path });
            callback(new { path });
        }

        public void getInstalledAddons(string gameId, Action<object> callback) => callback(new { gameId });
        public void installAddon(string gameId, int addonId, int fileId, Action<object> callback) => callback(new { gameId, addonId, fileId });
        public void updateAddon(string gameId, int addonId, int fileId, Action<object> callback) => callback(new { gameId, addonId, fileId });
        public void updateAllAddons(string gameId, Action<object> callback) => callback(new { gameId });
        public void uninstallAddon(string gameId, int addonId, Action<object> callback) => callback(new { gameId, addonId });
        public void updateInstalledAddonProperties(string gameId, int addonId, object properties, Action<object> callback) => callback(new { gameId, addonId, properties });
        public void syncUpdatePreferences(string gameId, object properties, Action<object> callback) => callback(new { gameId, properties });
        public void syncGetGroups(int backupVersion, Action<object> callback) => callback(new { backupVersion });
        public void syncCreateGroup(string groupCode, string gameId, Action<object> callback) => callback(new { groupCode, gameId });
        public void syncJoinGroup(string groupCode, int backupVersion, bool discardLocalBackup, Action<object> callback) => callback(new { groupCode, backupVersion, discardLocalBackup });
        public void syncLeaveGroup(string gameId, Action<object> callback) => callback(new { gameId });
        public void syncRemoveComputer(string gameId, string computerId, Action<object> callback) => callback(new { gameId, computerId });
        public void syncSaveBackup(string gameId, Action<object> callback) => callback(new { gameId });
        public void syncApplySnapshot(string gameId, Action<object> callback) => callback(new { gameId });
        public void syncRestoreBackup(string gameId, string backupId, Action<object> callback) => callback(new { gameId, backupId });
        public void syncGetComputerName(Action<object> callback) => callback(new { });
        public void deleteAddonSavedVariables(string gameId, int addonId, Action<object> callback) => callback(new { gameId, addonId });
        public void updateClientSessionInfo(object info, Action<object> callback) => callback(new { info });
        public void updateMinecraftSettings(object settings, Action<object> callback) => callback(new { settings });
        public void minecraftGetTwitchSettings(Action<object> callback) => callback(new { });
        public void getInstalledJavaVersions(bool includeBundled, Action<object> callback) => callback(new { includeBundled });
        public void minecraftGetInstallState(Action<object> callback) => callback(new { });
        public void minecraftStartInstallingLauncher(Action<object> callback) => callback(new { });
        public void minecraftIsValidLocation(string path, Action<object> callback) => callback(new { path });
        public void minecraftGetDefaultLocation(Action<object> callback) => callback(new { });
        public void minecraftChangeLocation(string path, Action<object> callback) => callback(new { path });
        public void minecraftTaskRepairInstallation(Action<object> callback) => callback(new { });
        public void minecraftGetInstances(Action<object> callback) => callback(new { });
        public void minecraftTaskDuplicateModpack(string guid, Action<object> callback) => callback(new { guid });
        public void minecraftTaskLaunchInstance(object instanceInfo, Action<object> callback) => callback(new { instanceInfo });
        public void minecraftTaskLaunchVanilla(bool performCloudSync, Action<object> callback) => callback(new { performCloudSync });
        public void createFolder(string path, Action<object> callback) => callback(new { path });
        public void resetChildAddonPreferences(string guid, Action<object> callback) => callback(new { guid });
        public void minecraftGetInstancesByModpackId(int modpackId, Action<object> callback) => callback(new { modpackId });
        public void minecraftGetInstanceByGuid(string guid, Action<object> callback) => callback(new { guid });
        public void minecraftCancelCurrentTask(string instanceId, Action<object> callback) => callback(new { instanceId });
        public void minecraftTaskCreateModpack(int projectId, int fileId, string name, Action<object> callback) => callback(new { projectId, fileId, name });
        public void minecraftTaskUpdateModpack(string instanceId, int fileId, bool preserveUserContent, Action<object> callback) => callback(new { instanceId, fileId, preserveUserContent });
        public void minecraftTaskDeleteModpack(string instanceId, bool performCloudSync, Action<object> callback) => callback(new { instanceId, performCloudSync });
        public void minecraftUpdateInstanceProperties(string instanceId, object properties, Action<object> callback) => callback(new { instanceId, properties });
        public void minecraftTaskRepairInstance(string instanceId, Action<object> callback) => callback(new { instanceId });
        public void minecraftTaskCreateCustomInstance(object instanceInfo, Action<object> callback) => callback(new { instanceInfo });
        public void minecraftTaskImportInstance(string path, Action<object> callback) => callback(new { path });
        public void minecraftUpdateInstanceModloaderVersion(string instanceId, string version, Action<object> callback) => callback(new { instanceId, version });
        public void minecraftUpdateInstalledAddonEnabled(string instanceId, int projectId, bool enabled, Action<object> callback) => callback(new { instanceId, projectId, enabled });
        public void minecraftTaskExportInstance(string instanceId, object options, Action<object> callback) => callback(new { instanceId, options });
        public void minecraftGetExportTree(string instanceId, Action<object> callback) => callback(new { instanceId });
        public void minecraftGetInstanceCrashlog(string guid, Action<object> callback) => callback(new { guid });
        public void minecraftTaskSubmitInstanceCrashlog(string guid, object options, Action<object> callback) => callback(new { guid, options });

        public void Dispose()
        {
        }
    }
}

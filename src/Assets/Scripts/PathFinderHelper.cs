/*
 * Plans and stores jump routes between star systems. GetNewRoute resolves the target and passes
 * the ship's maximum jump range and the current character's system to GetPathFinder. GetPathFinder
 * runs an all-pairs shortest-path pass and returns the system ids from start to destination.
 * SaveRoute and LoadPathFromSettings keep one route per character name in
 * MainController.UserSettings, and SaveRoute also writes the settings file.
 */
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;

internal class PathFinderHelper
{
    /// <summary>
    /// Stores MainController.Route for the current character, replacing the first entry with the
    /// same name. It then saves all user settings through FileService.
    /// </summary>
    internal static void SaveRoute()
    {
        var characterRoute = MainController.UserSettings.RoutesOfCharacters.FirstOrDefault(r => r.CharacterName == MainDataModel.CurrentCharacter.Name);
        var newCharacterRoute = new CharacterRoute()
        {
            CharacterName = MainDataModel.CurrentCharacter.Name,
            Route = MainController.Route
        };
        //удаляем существующий путь
        if (characterRoute != null)
        {
            MainController.UserSettings.RoutesOfCharacters.Remove(characterRoute);
        }

        //запихиваем новый путь
        MainController.UserSettings.RoutesOfCharacters.Add(newCharacterRoute);
        //сохраняем настройки
        new FileService().SaveUserSettingsData(MainController.UserSettings);
    }

    /// <summary>
    /// Загружает маршрут из сохранения
    /// </summary>
    internal static List<int> LoadPathFromSettings(string characterName)
    {
        // Returns the stored list itself, so a caller's changes alter the settings. An unknown
        // name or a null route gives a new empty list.
        var characterRoute = MainController.UserSettings.RoutesOfCharacters.FirstOrDefault(r => r.CharacterName == characterName);
        if (characterRoute != null && characterRoute.Route != null)
        {
            return characterRoute.Route;
        }
        else
        {
            return new List<int>();
        }
    }

    /// <summary>
    /// Прокладывает маршрут до звездной системы по ее номеру SystemId
    /// </summary>
    internal static List<int> GetNewRoute(int systemId)
    {
        // An unknown id gives an empty route rather than an error.
        var system = MainDataModel.StarSystems.FirstOrDefault(st => st.SystemsID == systemId);
        if (system != null)
        {
            return GetNewRoute(system);
        }
        else
        {
            return new List<int>();
        }
    }

    /// <summary>
    /// Прокладывает маршрут до звездной системы
    /// </summary>
    internal static List<int> GetNewRoute(StarSystem selectedSystem)
    {
        return GetPathFinder(
            MainDataModel.StarSystems,
            StaticValues.GetMaxJumpRange(MainDataModel.PlayerShip.UserShipEquipment),
            MainDataModel.CurrentCharacter.SystemID,
            selectedSystem.SystemsID);
    }

    /// <summary>
    /// Matrices are indexed by position in systems, while path strings hold SystemsID values, and a
    /// distance of 0 means no link. Returns an empty list when the list is empty, when either id is
    /// absent, or when start equals destination.
    /// </summary>
    private static List<int> GetPathFinder(List<StarSystem> systems, double jumpMaxRange, int aId, int bId)
    {
        int maxNum = systems.Count;
        StarSystem systemA = systems.FirstOrDefault(s => s.SystemsID == aId);
        StarSystem systemB = systems.FirstOrDefault(s => s.SystemsID == bId);
        if (maxNum > 0 && systemB != null && systemA != null && aId != bId)
        {
            int start = systems.IndexOf(systemA);
            int end = systems.IndexOf(systemB);

            string pathAB = string.Empty;

            var distanceMatrix = new double[maxNum, maxNum];
            var pathesMatrix = new string[maxNum, maxNum];

            // Fills both halves of the symmetric matrices from the upper triangle. Each distance
            // comes from MathHelper and is kept when it does not exceed jumpMaxRange, else set to
            // 0. Each one-jump path string looks like "#3:8#" for systems 3 and 8.
            for (int i = 0; i < maxNum - 1; i++)
            {
                for (int j = i + 1; j < maxNum; j++)
                {
                    distanceMatrix[i, j] = MathHelper.GetDistanceBetweenSystems(systems[i].X, systems[i].Y, systems[j].X, systems[j].Y);
                    if (distanceMatrix[i, j] > jumpMaxRange)
                    {
                        distanceMatrix[i, j] = 0;
                    }

                    //распаралелливаем матрицу
                    distanceMatrix[j, i] = distanceMatrix[i, j];

                    pathesMatrix[i, j] = "#" + systems[i].SystemsID + ":" + systems[j].SystemsID + "#";
                    pathesMatrix[j, i] = pathesMatrix[i, j];
                }
            }

            /// начинаем кружить вальсик по матрице
            /// i-ый город
            /// j-ый город
            /// k-ый город
            for (int k = 0; k < maxNum; k++)
            {
                // Relaxation over each intermediate system k: an unlinked pair takes the route
                // through k, and a linked pair takes it when it is shorter. Only i<j is visited,
                // and each update writes both halves, so reads like [k, j] with k>j stay valid.
                for (int i = 0; i < maxNum - 1; i++)
                {
                    for (int j = i + 1; j < maxNum; j++)
                    {
                        //по диагонали не смотреть
                        if (i == j || i == k || k == j)
                        {
                            continue;
                        }
                        //если дыра (в AB нет пути), но есть все в против мимо k
                        if (distanceMatrix[i, j] == 0 && distanceMatrix[i, k] > 0 && distanceMatrix[k, j] > 0)
                        {
                            // Joins two paths by dropping the first one's trailing '#', so "#1:4#"
                            // and "#4:6#" give "#1:4#4:6#". Because the matrix is symmetric, a
                            // segment may read "6:4" instead of "4:6".
                            pathesMatrix[i, j] = pathesMatrix[i, k].Substring(0, pathesMatrix[i, k].Length - 1) + pathesMatrix[k, j];
                            pathesMatrix[j, i] = pathesMatrix[i, j];
                            distanceMatrix[i, j] = distanceMatrix[i, k] + distanceMatrix[k, j];
                            distanceMatrix[j, i] = distanceMatrix[i, j];
                        }
                        //если мимо К быстрее, то тоже обновить информацию
                        if (distanceMatrix[i, k] > 0 && distanceMatrix[k, j] > 0 && distanceMatrix[i, k] + distanceMatrix[k, j] < distanceMatrix[i, j])
                        {
                            pathesMatrix[i, j] = pathesMatrix[i, k].Substring(0, pathesMatrix[i, k].Length - 1) + pathesMatrix[k, j];
                            pathesMatrix[j, i] = pathesMatrix[i, j];
                            distanceMatrix[i, j] = distanceMatrix[i, k] + distanceMatrix[k, j];
                            distanceMatrix[j, i] = distanceMatrix[i, j];
                        }
                    }
                }
            }

            // A remaining 0 means the destination cannot be reached with jumps within range.
            if (distanceMatrix[start, end] == 0)
            {
                return new List<int>();
            }
            pathAB = pathesMatrix[start, end];
            List<int> newPath = new List<int>();
            // Strips the outer '#' so the split yields segments such as "5:7".
            pathAB = pathAB.Remove(0, 1);
            pathAB = pathAB.Remove(pathAB.Length - 1, 1);
            bool breaker = false;
            int currentNodeOfPath = aId;
            var pathABList = pathAB.Split('#').ToList();
            newPath.Add(currentNodeOfPath);
            // Walks the chain from the start id. Each pass takes a segment holding the current id
            // on either side, removes it, and moves to its other end; segments "7:9" and "5:7"
            // from start 5 give [5, 7, 9]. Comparing split parts keeps 1 from matching 12.
            while (!breaker && pathABList.Count > 0)
            {
                var searchRez = pathABList.FirstOrDefault(p => p.Split(':').Contains(currentNodeOfPath.ToString()));
                if (searchRez != null)
                {
                    pathABList.Remove(searchRez);
                    if (searchRez.Split(':')[0] == currentNodeOfPath.ToString())
                    {
                        if (!int.TryParse(searchRez.Split(':')[1], out currentNodeOfPath))
                        {
                            breaker = true;
                        }
                    }
                    else
                    {
                        if (!int.TryParse(searchRez.Split(':')[0], out currentNodeOfPath))
                        {
                            breaker = true;
                        }
                    }
                    newPath.Add(currentNodeOfPath);
                }
                else
                {
                    breaker = true;
                }
            }
            return newPath;
        }
        else
        {
            return new List<int>();
        }
    }
}

// Host part: the game scene (loaded by name, Consts.SCENES_IN_GAME_NAME). It holds DataHandler with
// the main camera (carrying CameraController) and the game parameters (the camera's pivot, the
// folder names), the folders CommonData finds, Main with TrivialViewModule, PCInput and the
// SoundController with its three sources, GameBootstrap with the game's view instantiator, and
// the figure pack: its data (geometry and timings) read from the files beside PackCore, its
// prefabs (the board, twenty figures, two move points) built here under an inactive root.
// Diagnostics and the NetworkManager come from the scenes before; started on its own, the scene
// makes them as the menu does.
using System;
using System.Collections.Generic;
using InGame.Input;
using InGameLevel;
using Packs.ModelsPack;
using UI.Bootstrap;
using UnityEngine;
using static Example.UiPrefabs;

namespace Example
{
    public static class GameScene
    {
        /// <summary>The figure pack's data files (copied beside the program, in Data/).</summary>
        public const string PackCoreFile = "DefaultPackCore.json";
        public const string PackBoardFile = "DefaultPackBoard.json";
        public const string PackAnimationFile = "DefaultPackAnimation.json";

        /// <summary>Where the camera starts: on White's side, above the board (the board lies in
        /// the XY plane, the side the figures stand on is -Z).</summary>
        public static readonly Vector3 CameraPosition = new Vector3(0f, -9f, -8f);

        public static void Register(Options options)
        {
            Host.RegisterScene(-1, Consts.SCENES_IN_GAME_NAME, () => Build(options));
        }

        private static void Build(Options options)
        {
            MenuScene.AddPersistentObjects(options);

            // DataHandler comes first: Main's Awake reads what DataHandler's Awake publishes. The
            // pivot the camera turns about is the one the parameters hold, at the board's centre.
            var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
            var camera = cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<CameraController>();
            var dataHandler = new GameObject("DataHandler").AddComponent<DataHandler>();
            Set(dataHandler, "_mainCamera", camera);
            SerializedFieldFiller.Fill(dataHandler);
            var gameParams = Get<InspectorFields.GameParamsClass>(dataHandler, "_gameParams");
            var folders = Get<object>(Get<object>(gameParams, "_board"), "_folders");
            Set(folders, "_folderFiguresName", "Figures");
            Set(folders, "_folderHighlightedName", "Highlighted");
            GameObject pivot = gameParams.Scripts.Camera.PivotPointObject;
            pivot.name = "CameraPivot";
            cameraObject.transform.position = CameraPosition;
            cameraObject.transform.LookAt(pivot.transform, Vector3.back);

            new GameObject("Figures");
            new GameObject("Highlighted");

            var mainObject = new GameObject("Main");
            var main = mainObject.AddComponent<Main>();
            mainObject.AddComponent<TrivialViewModule>();
            mainObject.AddComponent<PCInput>();
            SerializedFieldFiller.Fill(mainObject.AddComponent<SoundController>());
            Set(main, "_apiConnectionData", MenuScene.ApiConnection(options));
            Set(main, "_bootstrap", MenuScenePrefabs.Bootstrap<GameBootstrap>("Game", GameScenePrefabs.GameViews));
            Set(main, "_modelsPacks", new List<PackCore> { CreatePack() });
            Set(main, "_selectedPackIndex", 0);
        }

        /// <summary>
        /// The pack asset: its data from the files, its prefabs made from that data (a figure is a
        /// box as wide as 0.8 of a cell and as high as a figure's body, centred on its pivot, so a
        /// flip or a turn keeps it in place; the board is a slab under the cells).
        /// </summary>
        private static PackCore CreatePack()
        {
            var pack = MenuScenePrefabs.LoadAsset<PackCore>(PackCoreFile);
            var board = MenuScenePrefabs.LoadAsset<Packs.ModelsPack.Board>(PackBoardFile);
            Set(pack, "_board", board);
            Set(pack, "_animation", MenuScenePrefabs.LoadAsset<Packs.ModelsPack.Animation>(PackAnimationFile));

            var root = new GameObject("PackPrefabs");
            root.SetActive(false);
            Vector2 cell = board.DiagonalBetweenCellPivotIncrement;
            float bodyHeight = pack.Figures.FigureBodyHeight;

            var prefabs = new Prefabs();
            var boardPrefab = Prefab(root, "Board", Consts.LAYER_BOARD_NAME);
            var boardCollider = boardPrefab.AddComponent<BoxCollider>();
            Vector3 firstCell = board.FirstCellPivotPosition;
            boardCollider.size = new Vector3(8f * Math.Abs(cell.x), 8f * Math.Abs(cell.y), 0.2f);
            boardCollider.center = new Vector3(firstCell.x + 3.5f * cell.x, firstCell.y + 3.5f * cell.y, firstCell.z + 0.1f);
            prefabs.Board = boardPrefab;
            prefabs.MovePointCorrect = Prefab(root, "MovePointCorrect", Consts.LAYER_DEFAULT_NAME);
            prefabs.MovePointIncorrect = Prefab(root, "MovePointIncorrect", Consts.LAYER_DEFAULT_NAME);
            foreach (var field in typeof(Prefabs).GetFields())
            {
                if (field.GetValue(prefabs) != null)
                {
                    continue;
                }
                var figure = Prefab(root, field.Name, Consts.LAYER_FIGURES_NAME);
                figure.AddComponent<BoxCollider>().size = new Vector3(0.8f * Math.Abs(cell.x), 0.8f * Math.Abs(cell.y), bodyHeight);
                figure.AddComponent<MeshRenderer>();
                field.SetValue(prefabs, figure);
            }
            Set(pack, "_prefabs", prefabs);
            return pack;
        }

        private static GameObject Prefab(GameObject root, string name, string layer)
        {
            var prefab = new GameObject(name) { layer = LayerMask.NameToLayer(layer) };
            prefab.transform.SetParent(root.transform, false);
            return prefab;
        }
    }
}

/*
 * Turns mouse and keyboard state into gameplay input once per Tick. The left button's phase and
 * the cursor position go into a Pointer that other code reads through the Pointer property.
 * Right-drag, the wheel and the F key drive the main camera's CameraController directly.
 * Initialize must run before Tick, because it creates the Pointer, finds the controller on the
 * main camera and records the pivot object's starting position. Camera actions are skipped while
 * the UI reports gameplay as locked, but the pointer is updated either way.
 */
using System;
using Classes;
using UnityEngine;

namespace InGame.Input
{
    public class PCInput : MonoBehaviour, IInputModule
    {
        private Pointer _pointer;
        private IViewModule _view;

        private CameraController _cameraController;

        /// <summary>
        /// Pivot position captured at Initialize, so that Shift+F can restore it after plain F has
        /// moved the shared pivot object.
        /// </summary>
        private Vector3 _initialPivotPointPosition;

        public IPointer Pointer => _pointer;

        public void Initialize(IViewModule viewModule)
        {
            AssertsManager.AssertByNull(viewModule);
            _view = viewModule;

            _pointer = new Pointer();

            _cameraController = DataHandler.MainCamera.GetComponent<CameraController>();
            AssertsManager.AssertByNull(_cameraController, "Не найден компонент скрипта в основной камере!");
            _cameraController.Initialize(DataHandler.GP_PARAMS.Scripts.Camera.PivotPointObject);

            _initialPivotPointPosition = DataHandler.GP_PARAMS.Scripts.Camera.PivotPointObject.transform.position;
        }

        public void Tick()
        {
            // Down is tested before the held check because both are true on the press frame; on
            // the release frame the held check is false, so Up is reached. Example: press, hold
            // for two frames, then release gives Down, Hold, Hold, Up, then None.
            if (UnityEngine.Input.GetMouseButtonDown(0))
            {
                _pointer.State = PointerState.Down;
            }
            else if (UnityEngine.Input.GetMouseButton(0))
            {
                _pointer.State = PointerState.Hold;
            }
            else if (UnityEngine.Input.GetMouseButtonUp(0))
            {
                _pointer.State = PointerState.Up;
            }
            else
            {
                _pointer.State = PointerState.None;
            }

            _pointer.ScreenPosition = UnityEngine.Input.mousePosition;

            if (UnityEngine.Input.GetMouseButton(1) && !InGameLevel.UICohesive.Instance.IsGameplayLocked)
            {
                var mouseX = UnityEngine.Input.GetAxis("Mouse X");
                var mouseY = UnityEngine.Input.GetAxis("Mouse Y");
                _cameraController.RotateAround(-mouseX, -mouseY); // Отрицательные, чтобы камера вращалась удобно пользователю
            }

            // The gate uses the raw wheel delta, while the zoom amount comes from the Mouse
            // ScrollWheel axis.
            if (Math.Abs(UnityEngine.Input.mouseScrollDelta.y) > float.Epsilon && !InGameLevel.UICohesive.Instance.IsGameplayLocked)
            {
                var wheelDelta = UnityEngine.Input.GetAxis("Mouse ScrollWheel");
                _cameraController.Zoom(wheelDelta);
            }

            // Фокусировка камеры по нажатию F
            if (UnityEngine.Input.GetKeyDown(KeyCode.F) && !InGameLevel.UICohesive.Instance.IsGameplayLocked)
            {
                // Plain F moves the shared pivot object onto the hovered figure and focuses on the
                // pivot. When Shift and Alt are both held, the Shift branch runs.
                if (!UnityEngine.Input.GetKey(KeyCode.LeftShift) && !UnityEngine.Input.GetKey(KeyCode.LeftAlt)) // Переопределение фокуса
                {
                    var hoveredFigure = _view.GetFigureFromScreenPosition(UnityEngine.Input.mousePosition);
                    if (hoveredFigure != null)
                    {
                        var pivotPointObject = DataHandler.GP_PARAMS.Scripts.Camera.PivotPointObject;
                        pivotPointObject.transform.position = hoveredFigure.GameObject.transform.position;
                        _cameraController.SetFocusOnObject(pivotPointObject);
                    }
                }
                else
                {
                    if (UnityEngine.Input.GetKey(KeyCode.LeftShift)) // Возврат фокуса к исходной точке
                    {
                        var pivotPointObject = DataHandler.GP_PARAMS.Scripts.Camera.PivotPointObject;
                        pivotPointObject.transform.position = _initialPivotPointPosition;
                        _cameraController.SetFocusOnObject(pivotPointObject);
                    }
                    else if (UnityEngine.Input.GetKey(KeyCode.LeftAlt)) // Перевод фокуса на фигуру под курсором
                    {
                        var hoveredFigure = _view.GetFigureFromScreenPosition(UnityEngine.Input.mousePosition);
                        if (hoveredFigure != null)
                        {
                            // Focuses on the figure's own object; the pivot object keeps its
                            // position.
                            _cameraController.SetFocusOnObject(hoveredFigure.GameObject);
                        }
                    }
                }
            }
        }

        public void LateUpdateTick()
        {
            // Не используется
        }
    }
}

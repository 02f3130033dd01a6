/*
 * Keeps the camera orbiting a focus object, with world -Z used as the up axis, so the XY plane is
 * the ground plane. Initialize registers the instance and calls SetFocusOnObject, which derives a
 * unit camera-to-pivot direction, a distance and a vertical and horizontal angle from the current
 * positions. RotateAround and Zoom only change those stored values and never move the transform.
 * LateUpdate then eases the camera each frame toward the pivot minus direction times distance and
 * turns it to the pivot. SetBasePosition and the rotation calls read the pivot, so they need
 * Initialize to have run first.
 */
using static Types;
using Classes;
using UnityEngine;
using static Consts;
using static DataHandler;

/// <summary>
/// Класс контроллера камеры
/// </summary>
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Set only by Initialize, so Instance is meaningful only after some camera has been
    /// initialized.
    /// </summary>
    private static CameraController _instance;

    private GameObject _pivotPointObject;
    /// <summary>
    /// Unit vector from the camera toward the pivot; LateUpdate places the camera at pivot minus
    /// this vector times _distanceToPivot.
    /// </summary>
    private Vector3 _cameraToPivotOffsetVector_n;
    private Quaternion _cameraToPivotRotation;
    /// <summary>
    /// Elevation of the camera over the XY plane in degrees, kept inside the configured minimum and
    /// maximum by RotateAround.
    /// </summary>
    private float _cameraVerticalAngle;
    /// <summary>
    /// Heading around the -Z axis in degrees, wrapped into about -180..180 but never clamped, so
    /// the orbit can circle freely.
    /// </summary>
    private float _cameraHorizontalAngle;
    private float _distanceToPivot;

    /// <summary>
    /// Экземпляр класса контроллера для реализации шаблона Одиночка
    /// </summary>
    public static CameraController Instance
    {
        get
        {
            AssertsManager.AssertByNull(_instance);
            return _instance;
        }
    }

    /// <summary>
    /// Метод инициализации камеры
    /// </summary>
    /// <param name="pivotPointObject">Объект фокусировки</param>
    public void Initialize(GameObject pivotPointObject)
    {
        AssertsManager.AssertByNull(pivotPointObject);

        Debug.Log($"Camera {nameof(Initialize)}()");
        
        _instance = this;
        SetFocusOnObject(pivotPointObject);
    }

    /// <summary>
    /// Метод фокусировки камеры на объекте
    /// </summary>
    /// <param name="focusObject">Объект фокусировки</param>
    /// <param name="targetDistance">Желательное расстояние до объекта фокусировки</param>
    public void SetFocusOnObject(GameObject focusObject, float targetDistance = -1f)
    {
        AssertsManager.AssertByCond(false, null);
        AssertsManager.AssertByNull(focusObject);
        AssertsManager.AssertByCond(targetDistance < 0f && targetDistance - (-1f) >= float.Epsilon, 
            $"Недопустимое значение расстояния до объекта!");
        
        Debug.Log($"Camera {nameof(SetFocusOnObject)}()");

        _pivotPointObject = focusObject;

        // For example, a camera at (0,-10,-10) and a pivot at the origin give (0,10,10), with a
        // length of about 14.14.
        Vector3 offsetVector = _pivotPointObject.transform.position - transform.position;
        _cameraToPivotOffsetVector_n = offsetVector.normalized;

        // Debug ray from the camera to the pivot, visible for 5 seconds in the editor.
        DrawArrow(transform.position, offsetVector, Color.red, 5f);

        // The default -1, or any lower value, keeps the real current distance; a positive value
        // replaces it; values from just above -1 up to 0 leave the previous distance. No zoom
        // clamp is applied here.
        if (targetDistance - (-1f) < float.Epsilon)
        {
            _distanceToPivot = offsetVector.magnitude;
        }
        else if (targetDistance > 0f)
        {
            _distanceToPivot = targetDistance;
        }

        // Angle between the pivot-to-camera direction and -Z, turned into elevation: a camera
        // straight along -Z gives 90, one level with the pivot gives 0.
        _cameraVerticalAngle = 90f - Vector3.Angle(-_cameraToPivotOffsetVector_n, Vector3.back);
        
        Vector3 offsetVectorProjectAlongDeskPlaneNormal = Vector3.ProjectOnPlane(_cameraToPivotOffsetVector_n, Vector3.back);
        // Heading of the horizontal part of the pivot-to-camera direction, measured from +Y around
        // -Z. For example, a camera at (10,0,-10) around a pivot at the origin projects to +X and
        // gives -90.
        _cameraHorizontalAngle = Vector3.SignedAngle(-offsetVectorProjectAlongDeskPlaneNormal, Vector3.up, Vector3.back);
        // Rebuilds the direction from the two angles, which also applies the vertical clamp to a
        // starting elevation outside the configured range.
        RotateAround(0f, 0f);

        transform.LookAt(_pivotPointObject.transform, Vector3.back);
    }

    /// <summary>
    /// Метод установки положения камеры у игровой базы
    /// </summary>
    /// <param name="team">Игровая база какой команды устанавливается</param>
    public void SetBasePosition(GameTeam team)
    {
        Debug.Log($"Camera {nameof(SetBasePosition)}()");

        // GameTeam.None leaves the camera where it is; every other team gets the same move.
        if (team != GameTeam.None)
        {
            Vector3 offsetVector = _pivotPointObject.transform.position - transform.position;
            offsetVector.z = 0f;
            // Mirrors the camera through the pivot in the XY plane and keeps its height. For
            // example, a camera at (0,-10,-10) and a pivot at the origin give (0,10,-10).
            Vector3 targetPosition = offsetVector * 2f + transform.position; 
            transform.position = targetPosition;
            
            // Re-derives the angles from the new position and resets the distance to the actual
            // one, dropping any earlier zoom.
            SetFocusOnObject(_pivotPointObject);
        }
    }
    
    /// <summary>
    /// Метод поворота камеры вокруг объекта фокусировки
    /// </summary>
    /// <param name="horizontalMoveDelta">Смещение камеры по горизонтали</param>
    /// <param name="verticalMoveDelta">Смещение камеры по вертикали</param>
    public void RotateAround(float horizontalMoveDelta, float verticalMoveDelta)
    {
        var cameraParams = GP_PARAMS.Scripts.Camera;

        // Input delta scaled by the configured sensitivity, the user mouse-sensitivity setting
        // offset by a minimum constant, and a fixed multiplier.
        float verticalMove = verticalMoveDelta * cameraParams.VerticalSensitive 
                                               * (CAMERA_SENSETIVITY_SETTINGS_PARAM_MIN_VALUE 
                                               + SettingsProvider.Fields.Controls.MouseSensitivity.Value) *
                                               CAMERA_VERTICAL_SENSETIVITY_MULTIPLIER;
        float newCameraVerticalAngle = _cameraVerticalAngle + verticalMove;
        // A single wrap step maps the angle back into -180..180 before the clamp.
        if (newCameraVerticalAngle > 180f)
        {
            newCameraVerticalAngle -= 360f;
        }
        else if (newCameraVerticalAngle < -180f)
        {
            newCameraVerticalAngle += 360f;
        }
        newCameraVerticalAngle = Mathf.Clamp(newCameraVerticalAngle, 
            cameraParams.MinimalVerticalAngle, cameraParams.MaximumVerticalAngle);
        _cameraVerticalAngle = newCameraVerticalAngle;

        float horizontalMove = horizontalMoveDelta * cameraParams.HorizontalSensitive 
                                                   * (CAMERA_SENSETIVITY_SETTINGS_PARAM_MIN_VALUE 
                                                   + SettingsProvider.Fields.Controls.MouseSensitivity.Value) *
                                                   CAMERA_HORIZONTAL_SENSETIVITY_MULTIPLIER;
        float newCameraHorizontalAngle = _cameraHorizontalAngle + horizontalMove;
        if (newCameraHorizontalAngle > 180f)
        {
            newCameraHorizontalAngle -= 360f;
        }
        else if (newCameraHorizontalAngle < -180f)
        {
            newCameraHorizontalAngle += 360f;
        }
        _cameraHorizontalAngle = newCameraHorizontalAngle;

        Vector3 rotatedWorldUp = Quaternion.AngleAxis(-_cameraHorizontalAngle, Vector3.back) * Vector3.up;
        Vector3 newRotatedWorldRight = Vector3.Cross(Vector3.back, rotatedWorldUp);
        // Turns +Y by the heading around -Z, then tilts it toward -Z by the elevation. For
        // example, heading -90 and elevation 45 give +X and then (0.707,0,-0.707), the
        // pivot-to-camera direction of a camera at (10,0,-10).
        Vector3 newRotatedVector = Quaternion.AngleAxis(-_cameraVerticalAngle, newRotatedWorldRight) * rotatedWorldUp;
        
        // Negated because the stored vector points from the camera to the pivot.
        _cameraToPivotOffsetVector_n = -newRotatedVector;
    }
    
    /// <summary>
    /// Метод отвечающий за отрисовку стрелки (для отладки)
    /// </summary>
    /// <param name="pos">Позиция стрелки</param>
    /// <param name="direction">Вектор направления стрелки</param>
    /// <param name="color">Цвет стрелки</param>
    /// <param name="lifeTime">Длительность существования отрисовки</param>
    /// <param name="arrowHeadLength">Длина элементов наконечника стрелки</param>
    /// <param name="arrowHeadAngle">Угол наконечника стрелки</param>
    private void DrawArrow(Vector3 pos, Vector3 direction, Color color, float lifeTime = 1f, float arrowHeadLength = 0.25f,
        float arrowHeadAngle = 20f)
    {
        Debug.DrawRay(pos, direction, color, lifeTime);
        
        // LookRotation aligns +Z with the shaft; a yaw of 180 plus or minus the head angle turns
        // each stroke back from the tip, one to each side.
        Vector3 right = Quaternion.LookRotation(direction) *
                        Quaternion.Euler(0f, 180f + arrowHeadAngle,
                            0f) * new Vector3(0f, 0f, 1f);
        Vector3 left = Quaternion.LookRotation(direction) *
                        Quaternion.Euler(0f, 180f - arrowHeadAngle,
                            0f) * new Vector3(0f, 0f, 1f);
        Debug.DrawRay(pos + direction, right * arrowHeadLength, color, lifeTime);
        Debug.DrawRay(pos + direction, left * arrowHeadLength, color, lifeTime);
    }

    /// <summary>
    /// Метод, вычисляющий лобальный поворот камеры на основании локального вектора смещения камеры 
    /// относительно объекта фокусировки 
    /// </summary>
    /// <param name="cameraPosition">Позиция камеры</param>
    /// <param name="offsetVector">Локальный вектор смещения</param>
    private Quaternion CalcCameraLocalRotationByOffsetVector(Vector3 cameraPosition, Vector3 offsetVector)
    {
        Vector3 pivotPosProject = new Vector3(cameraPosition.x, cameraPosition.y, _pivotPointObject.transform.position.z);
        Vector3 cameraToPivotPosVectorProject = _pivotPointObject.transform.position - pivotPosProject;
        Vector3 camRight = Vector3.Cross(offsetVector, cameraToPivotPosVectorProject);
        Vector3 camUp = Vector3.Cross(offsetVector, -camRight);
        return Quaternion.LookRotation(offsetVector, camUp);
    }

    /// <summary>
    /// Метод работа камеры в режиме "приблизить/отдалить"
    /// </summary>
    /// <param name="zoomDelta">Сдвиг камеры</param>
    public void Zoom(float zoomDelta)
    {
        var cameraParams = GP_PARAMS.Scripts.Camera;
        // A positive delta moves the camera closer. For example, a distance of 10 and a scaled
        // zoom of 2 give 8, which the next line then clamps to the configured limits.
        float zoom = zoomDelta * cameraParams.ZoomSensitive * CAMERA_ZOOM_SENSITIVITY_MULTIPLIER;
        float newDistanceToPivot = _distanceToPivot - zoom;
        newDistanceToPivot = Mathf.Clamp(newDistanceToPivot, 
            cameraParams.MinimalZoomDistance,
            cameraParams.MaximumZoomDistance
        );
        _distanceToPivot = newDistanceToPivot;
    }
    
    private void LateUpdate()
    {
        // Nothing happens before a focus object is set.
        if (_pivotPointObject == null)
        {
            return;
        }
        
        var cameraParams = GP_PARAMS.Scripts.Camera;
        Vector3 targetCamVec = _pivotPointObject.transform.position - _cameraToPivotOffsetVector_n * _distanceToPivot;
        // Vector3.Slerp clamps the frame fraction to 0..1 and interpolates angle and length around
        // the world origin. The factor scales with deltaTime, so the camera closes a share of the
        // gap each frame.
        transform.position = Vector3.Slerp(transform.position, targetCamVec,
                cameraParams.SmoothFactor * CAMERA_SMOOTH_FACTOR_MULTIPLIER * Time.deltaTime);

        // Re-aimed after every move, with -Z as up, so the camera keeps facing the pivot while it
        // eases into place.
        transform.LookAt(_pivotPointObject.transform, Vector3.back);
    }
}

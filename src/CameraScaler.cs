/*
 * Keeps an orthographic camera framing a target area. Other code can change the public goal values
 * at any time; each frame the private current values glide toward them, and SetRes rewrites the
 * camera's size, position and rotation from the current values. Start copies the goals into the
 * current values so the first frame begins settled, with no glide.
 */
using UnityEngine;

public class CameraScaler : MonoBehaviour
{
    [SerializeField] public float widthGoal = 63.0f;
    [SerializeField] public float heightGoal = 34.5f;
    [SerializeField] public Vector3 camPosGoal = new Vector3(8f, 0, -10);
    [SerializeField] public Vector3 camRotGoal = new Vector3(0f, 0, 0);
    [SerializeField] public float extraZoomGoal = 1.0f;
    private float widthCurrent;
    private float heightCurrent;
    private Vector3 camPosCurrent;
    private Vector3 camRotCurrent;
    private float extraZoomCurrent;
    private new Camera camera;
    private Control control;
    void Start()
    {
        widthCurrent = widthGoal;
        heightCurrent = heightGoal;
        camPosCurrent = camPosGoal;
        camRotCurrent = camRotGoal;
        extraZoomCurrent = extraZoomGoal;
        camera = this.GetComponent<Camera>();
        control = FindObjectOfType<Control>();
        SetRes();
    }

    private void SetRes()
    {
        // The size is the larger of two terms: half the width scaled by the aspect ratio, and half
        // the height (the second term reduces to heightCurrent * 0.5). Taking the larger keeps
        // both dimensions in view. At 1920x1080 with 63 and 34.5, 63*1080/1920*0.5 = 17.72 beats
        // 17.25.
        camera.orthographicSize = Mathf.Max((float)(widthCurrent * Screen.height / Screen.width * 0.5), (float)(heightCurrent * Screen.width / Screen.height * 0.5) * ((float)Screen.height / (float)Screen.width));
        camera.transform.position = camPosCurrent;
        camera.transform.eulerAngles = camRotCurrent;
        camera.orthographicSize *= extraZoomCurrent;
    }
    void Update()
    {
        // Each value moves at most 0.1 units (degrees for the Euler rotation) times
        // control.deltaWithScale per frame, and stops exactly on its goal.
        widthCurrent = Mathf.MoveTowards(widthCurrent, widthGoal, 0.1f * control.deltaWithScale);
        heightCurrent = Mathf.MoveTowards(heightCurrent, heightGoal, 0.1f * control.deltaWithScale);
        camPosCurrent = Vector3.MoveTowards(camPosCurrent, camPosGoal, 0.1f * control.deltaWithScale);
        camRotCurrent = Vector3.MoveTowards(camRotCurrent, camRotGoal, 0.1f * control.deltaWithScale);
        extraZoomCurrent = Mathf.MoveTowards(extraZoomCurrent, extraZoomGoal, 0.1f * control.deltaWithScale);
        SetRes();
    }
}

/*
 * Turns touch-joystick and button input into the third-person controller's state each frame: it
 * applies a dead zone, makes movement relative to the camera, applies a walk/run speed toggle and
 * sets jump and crouch. It also keeps the pick-up and drop buttons in line with the right hand's
 * prop and drops that prop on request. Separately, each physics step pushes the Rigidbody forward
 * by the joystick's vertical value.
 */
using UnityEngine;
using RootMotion.Demos;
using RootMotion.Dynamics;

public class MyController : UserControlThirdPerson
{
    [Tooltip("The Prop you wish to pick up.")]
    public Prop prop;
    [Tooltip("The PropRoot of the left hand.")]
    public PropRoot propRootLeft;
    [Tooltip("The PropRoot of the right hand.")]
    public PropRoot propRootRight;
    // Keycode for simulating the hit action.
    public KeyCode hitKey;
    public GameObject btnPickUpProp;
    public GameObject btnDropProp;

    protected override void Update()
    {
        base.Update();

        // These state fields are assigned after base.Update, so they take the place of any values
        // it set this frame.
        state.actionIndex = Input.GetKey(hitKey) ? 1 : 0;

        // Horizontal movement
        Vector2 joystickVec = TouchControlsKit.TCKInput.GetAxis("Joystick");
        float hAxis = joystickVec.x;
        float vAxis = joystickVec.y;
        // デッドゾーン考慮
        if (0f < hAxis && hAxis < 0.2f) hAxis = 0;
        if (0f < vAxis && vAxis < 0.2f) vAxis = 0;
        if (-0.2f < hAxis && hAxis < 0f) hAxis = 0;
        if (-0.2f < vAxis && vAxis < 0f) vAxis = 0;

        // calculate camera relative direction to move:
        Vector3 moveVec = cam.rotation * new Vector3(hAxis, 0.0f, vAxis).normalized;
        if (moveVec != Vector3.zero)
        {
            Vector3 axis = transform.up;
            // This takes out the part along the character's up axis that comes from camera pitch,
            // and keeps the result unit length.
            Vector3.OrthoNormalize(ref axis, ref moveVec);
            state.move = moveVec;
        }
        else
        {
            state.move = Vector3.zero;
        }

        // walk speed multiplier
        float speed = walkByDefault ? (walkToggle ? 1 : 0.5f) : (walkToggle ? 0.5f : 1);
        state.move *= speed;

        state.jump = TouchControlsKit.TCKInput.GetAction("jumpBtn", TouchControlsKit.EActionEvent.Down);
        state.crouch = canCrouch && TouchControlsKit.TCKInput.GetAction("crouchBtn", TouchControlsKit.EActionEvent.Press);
        // プロップ
        btnDropProp.SetActive(propRootRight.currentProp != null);
        btnPickUpProp.SetActive(propRootRight.currentProp == null);
        // ドロップ
        if (TouchControlsKit.TCKInput.GetAction("dropPropBtn", TouchControlsKit.EActionEvent.Press) && propRootRight.currentProp != null)
        {
            propRootRight.DropImmediate();
        }
        // ダッシュ
        if (TouchControlsKit.TCKInput.GetAction("runBtn", TouchControlsKit.EActionEvent.Down))
        {
            walkToggle = !walkToggle;
        }
    }

    private void FixedUpdate()
    {
        float vAxis = TouchControlsKit.TCKInput.GetAxis("Joystick").y;
        // The raw joystick value is used here without the dead zone, so a negative value pushes
        // backward. The impulse is applied at every physics step.
        GetRigidbody().AddForce(transform.forward * vAxis * 6f, ForceMode.Impulse);
    }

    private Rigidbody m_myRigidbody = null;
    private Rigidbody GetRigidbody()
    {
        // Unity's overloaded boolean test also treats a destroyed Rigidbody as missing, so the
        // component is fetched again.
        if (!m_myRigidbody) m_myRigidbody = this.transform.GetComponent<Rigidbody>();
        return m_myRigidbody;
    }
}

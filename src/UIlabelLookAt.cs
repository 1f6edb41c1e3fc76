using UnityEngine;

public class UIlabelLookAt : MonoBehaviour
{
    public bool ajust;
    public float ajustX = 0;
    public float ajustY = 0;
    public float ajustZ;
    public float ajustW = 0;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (ajust == true)
        {
            // When ajust is set, the camera's z angle is replaced by 180; Camera.main is not
            // checked for null on this path.
            transform.rotation = Quaternion.Euler(Camera.main.transform.eulerAngles.x,
                                                  Camera.main.transform.eulerAngles.y,
                                                  180);
        }
        else
        {
            if(Camera.main != null)
            {
                // Copying the camera rotation keeps the label facing the screen.
                transform.rotation = Camera.main.transform.rotation;
            }
        }
    }

    void Ajust()
    {
    }
}

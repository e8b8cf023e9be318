using UnityEngine;

public class CameraControllers : MonoBehaviour
{
    GameObject[] players;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Re-queried every frame, so players spawned or removed later are picked up.
        players = GameObject.FindGameObjectsWithTag("Player");

        foreach(GameObject player in players)
        {
            // Checked per player, so the camera rises 0.1 units for each player more than 0.75
            // above it in that frame.
            if(player.transform.position.y > transform.position.y + 0.75f)
            {
                transform.position = new Vector3(0, 0.1f, 0) + transform.position;
            }
        }
        
    }
}

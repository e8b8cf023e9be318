/*
 * Each fixed step passes the horizontal input axis to the controller's Move and then calls its
 * Jump.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public Controller2D controller;
    public bool isSearchingGame;

    void FixedUpdate()
    {
        controller.Move(Input.GetAxis("Horizontal"));
        controller.Jump();
    }
}

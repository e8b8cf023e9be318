/*
 * Makes a grab point blink between grabbable and not. While off, its collider is disabled and its
 * sprite greyed. The first switch is delayed by tiempoDesincronizado so several points can be
 * offset.
 */
using UnityEngine;

public class GrabRed : MonoBehaviour
{

    CircleCollider2D colision;
    SpriteRenderer sprite;

    bool agarrable = true;
    public float tiempoEncendido;
    public float tiempoApagado;
    public float tiempoDesincronizado;

    float tiempo;

    // Start is called before the first frame update
    void Start()
    {
        tiempo = tiempoEncendido + Time.time+tiempoDesincronizado;
        sprite = GetComponent<SpriteRenderer>();
        colision = GetComponent<CircleCollider2D>();
        
    }

    // Update is called once per frame
    void Update()
    {
        // Each switch measures its next duration from the current time. With on 2, off 1 and
        // offset 0.5 starting at time 0, the point turns off at 2.5, on at 3.5 and off at 5.5.
        if(tiempo <= Time.time)
        {
            tiempo = Time.time;

            if (!agarrable)
            {
                Encender();
            }
            else
            {
                Apagar();
            }
        }
       
    }
    void Encender()
    {
        agarrable = true;
        colision.enabled =true;
        tiempo += tiempoEncendido;
        sprite.color = Color.white;
    }

    void Apagar()
    {
        agarrable = false;
        colision.enabled = false;
        tiempo += tiempoApagado;
        sprite.color = new Color(0.37f, 0.37f, 0.37f);
    }
}

/*
 * Controls the player's 2D character. FixedUpdate first refreshes the grounded, grabbing and win
 * flags from physics overlaps and updates the animator. The public Move and Jump methods then read
 * the grounded and grabbing flags to decide whether input has any effect. Jump charges while up or
 * W is held, showing the landing marker and freezing the body. It releases the stored force on the
 * first call made without that charge.
 */
using UnityEngine;

public class Controller2D : MonoBehaviour
{
   

    [SerializeField] private Transform m_GroundCheck1;      
    [SerializeField] private Transform m_GroundCheck2;                                              
    [SerializeField] private Transform m_GrabCheck;                                                   
    [SerializeField] private LayerMask m_WhatIsGround;                         
    [SerializeField] private LayerMask m_WhatIsGrab;                         
    [SerializeField] private LayerMask m_WhatIsThrone;                         
  

    public Animator animator;

    public GameObject landMark;
    public bool win;
    

    public float jumpForce;                         

    const float k_ChekRadius = 0.4f;        
    bool m_Grounded;            // Whether or not the player is grounded.
    bool m_Grabed;
    int lastGrabed;

    public Rigidbody2D m_Rigidbody2D;
    Vector3 m_Velocity = Vector3.zero;
    float jumpHeight;
    float jumpXMove;

    bool ableToMove = true;
    
    public GameObject sprite;

    // Start is called before the first frame update
    void Start()
    {
        m_Rigidbody2D = GetComponent<Rigidbody2D>();
        // Starting from the object's own id means the first grab point touched has a different id,
        // so it triggers a snap.
        lastGrabed = gameObject.GetInstanceID();
    }

    void FixedUpdate()
    {       
        checkGround();
        checkGrab();
        checkWin();
    }
    void checkGrab()
    {
        Collider2D[] grabs = Physics2D.OverlapBoxAll(
           m_GrabCheck.position, new Vector2(0.7f,0.7f), m_WhatIsGrab);

        for (int i = 0; i < grabs.Length; i++)
        {
            if (grabs[i].tag == "Grab")
            {

                // The character snaps onto a grab point only when it differs from the last one
                // held, so staying on a point does not teleport it every physics step. The body
                // sleeps while the position is set.
                if (lastGrabed != grabs[i].GetInstanceID())
                {
                    m_Rigidbody2D.Sleep();
                    transform.position = grabs[i].transform.position;
                    m_Rigidbody2D.WakeUp();
                }

                lastGrabed = grabs[i].GetInstanceID();
                m_Grabed = true;
                animator.SetBool("Grabing", true);
                break;
            }
            else
            {
                m_Grabed = false;
                animator.SetBool("Grabing", false);
            }
        }

        // Gravity is zero while grabbing so the character hangs in place. Resetting lastGrabed to
        // 0 after letting go means the same point snaps the character again next time.
        if (m_Grabed)
        {
            m_Rigidbody2D.gravityScale = 0;
        }
        else
        {
            lastGrabed = 0;
            m_Rigidbody2D.gravityScale = 1;

        }
      
    }

    void checkGround()
    {
        
        // Airborne is the default for each step; any collider tagged "Ground" in the area between
        // the two check points clears it.
        m_Grounded = false;
        animator.SetBool("Jumping", true);
        Collider2D[] colliders = Physics2D.OverlapAreaAll(
            m_GroundCheck1.position, m_GroundCheck2.position, m_WhatIsGround);

        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].gameObject.tag == "Ground")
            {
                m_Grounded = true;
                animator.SetBool("Jumping", false);
            }
        }
        
    }

    void checkWin()
    {
        Collider2D[] throne = Physics2D.OverlapBoxAll(
           m_GrabCheck.position, new Vector2(1, 1), m_WhatIsThrone);

        for (int i = 0; i < throne.Length; i++)
        {
            if (throne[i].gameObject.tag == "Throne")
            {
                // Nothing in this class resets win; GameControllerSingle reads it.
                win = true;
                animator.SetBool("Drinking", true);
                animator.SetBool("Jumping", false);
            }
        }
    }

    public void Move(float move)
    {

        // Only the sign of move flips the sprite by mirroring x scale; zero keeps the current
        // facing.
        if (move > 0)
        {
            sprite.transform.localScale = new Vector3(1, 1, 1);
        }else if (move < 0)
        {
            sprite.transform.localScale = new Vector3(-1, 1, 1);
        }
        
                
            // Horizontal control applies only on ground or while grabbing, and not while a jump is
            // charging. For move = 1 the target x speed is 10, with y kept, reached by SmoothDamp
            // over about 0.05 s.
            if (m_Grounded || m_Grabed)
            {
                if (ableToMove)
                {
                    Vector3 targetVelocity = new Vector2(move * 10f, m_Rigidbody2D.velocity.y);
                    m_Rigidbody2D.velocity = Vector3.SmoothDamp(m_Rigidbody2D.velocity, targetVelocity, ref m_Velocity, .05f);
                }
            }
    }

    public void Jump()
    {      
        if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
        {
           
                if (m_Grounded || m_Grabed)
                {
                    m_Rigidbody2D.Sleep();
                    landMark.SetActive(true);
                    ableToMove = false;
                    // Each call while charging adds jumpForce, and the height is capped at 600.
                    // With jumpForce 50, 12 calls reach the cap; jumpXMove has no cap.
                    jumpHeight += jumpForce;
                    jumpHeight = jumpHeight > 600 ? 600 : jumpHeight;
                    jumpXMove += Input.GetAxis("Horizontal") * jumpForce*2;

                    
                    
                    // The marker shows the charge scaled down by 100, so a height of 600 puts it 6
                    // units up.
                    landMark.transform.localPosition = new Vector2(jumpXMove/100, jumpHeight/100);

                    return;
                }
            
        }

            // Reached on any call without a valid charge input. It applies whatever was stored,
            // which is zero force if nothing was charged, then clears it.
            m_Rigidbody2D.WakeUp();
            landMark.SetActive(false);
            ableToMove = true;
            m_Rigidbody2D.AddForce(new Vector2(jumpXMove, jumpHeight));
            jumpXMove = 0;
            jumpHeight = 0;

    }

}

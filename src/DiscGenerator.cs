/*
 * Animates an iterative Tower of Hanoi solution for 3 to 10 discs. Update reads keys for the disc
 * count and the speed. On Space it spawns the discs on the left peg, fills towers[0] and starts
 * the hanoiSolver coroutine. The coroutine alternates moveSmall, which cycles disc 1 in a
 * direction set by the parity of the disc count, with moveLarge, which uses moveTo to make the
 * move that does not involve disc 1. towers and theDiscs must stay in step so each logical move
 * also moves the matching object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DiscGenerator : MonoBehaviour
{
    public GameObject discPrefab;
    public Canvas canvas;

    /// <summary>
    /// Index k holds the object for disc k+1, so theDiscs[0] is always the smallest disc.
    /// </summary>
    private GameObject[] theDiscs;

    private int numDiscs = 3;
    /// <summary>
    /// Shrinks by 0.45 per spawned disc during setup, and only a scene reload restores it.
    /// </summary>
    private Vector2 initialScale = new Vector2(4.615f, 0.648f);
    /// <summary>
    /// Left, middle and right pegs; each stack holds disc numbers, where 1 is the smallest.
    /// </summary>
    private Stack<int>[] towers = new Stack<int>[3];
    /// <summary>
    /// Read on every pass of the solver loop, so the speed keys also take effect mid-run.
    /// </summary>
    private float delay = 0.7f;
    private float defHeight = -3.25f;
    private float increment = 0.6485f;

    private bool isStarted = false;

    void Start()
    {
        for (int i = 0; i < 3; i++)
        {
            // The stacks must exist before Space is handled, since Update pushes into towers[0].
            towers[i] = new Stack<int>();
        }
        
    }

    /// <summary>
    /// The total move count 2^n - 1 is odd, so small moves come first and last (n=3: S L S L S L
    /// S), and completion is only checked after a small move.
    /// </summary>
    IEnumerator hanoiSolver()
    {
        yield return new WaitForSeconds(1.0f);

        moveSmall();

        while (towers[2].Count < numDiscs)
        {
            yield return new WaitForSeconds(delay);
            moveLarge();

            yield return new WaitForSeconds(delay);
            moveSmall();
        }
    }

    void Update()
    {
        // Input numbers for number of discs (3-10)
        if (Input.GetKeyDown("3") && !isStarted) { numDiscs = 3; }
        if (Input.GetKeyDown("4") && !isStarted) { numDiscs = 4; }
        if (Input.GetKeyDown("5") && !isStarted) { numDiscs = 5; }
        if (Input.GetKeyDown("6") && !isStarted) { numDiscs = 6; }
        if (Input.GetKeyDown("7") && !isStarted) { numDiscs = 7; }
        if (Input.GetKeyDown("8") && !isStarted) { numDiscs = 8; }
        if (Input.GetKeyDown("9") && !isStarted) { numDiscs = 9; }
        if (Input.GetKeyDown("0") && !isStarted) { numDiscs = 10; }

        // Adjust delay between moves
        if (Input.GetKeyDown(KeyCode.I)) { delay = 0.0f; }
        if (Input.GetKeyDown(KeyCode.F)) { delay = 0.2f; }
        if (Input.GetKeyDown(KeyCode.M)) { delay = 0.6f; }
        if (Input.GetKeyDown(KeyCode.S)) { delay = 1.2f; }


        // If start key is pressed, set is started to true, then create a game object for each disc
        if (Input.GetKeyDown(KeyCode.Space) && !isStarted)
        {
            isStarted = true;
            canvas.enabled = false;

            theDiscs = new GameObject[numDiscs];
            Debug.Log("Tried it");

            for (int i = 0; i < numDiscs; i++)
            {
                // Pushes n down to 1, leaving disc 1 on top.
                towers[0].Push(numDiscs - i);

                // For i=2 this gives y = -3.25 + 2*0.6485 = -1.953.
                Vector2 spawnPos = new Vector2(-5.82f, defHeight + (i * increment));
                GameObject obj = Instantiate(discPrefab, spawnPos, Quaternion.Euler(new Vector2(0.0f, 0.0f)));
                obj.transform.parent = transform;
                obj.transform.localScale = initialScale;
                // With 10 discs the top disc gets width 4.615 - 9*0.45 = 0.565.
                initialScale = initialScale - new Vector2(0.45f, 0.0f);

                // Disc number numDiscs - i goes to index numDiscs - 1 - i, keeping the k-1
                // mapping.
                theDiscs[numDiscs - 1 - i] = obj;
            }
            StartCoroutine(hanoiSolver());
        }

        // Reset to restart program
        if (Input.GetKeyDown(KeyCode.R))
        {
            // Reloading resets every field, including isStarted and the shrunken initialScale.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }

    private void moveSmall()
    {
        for (int i = 0; i < 3; i++)
        {
            if (towers[i].Count != 0)
            {
                if (towers[i].Peek() == 1)
                {
                    int index;
                    // Here index is 1-based, unlike moveLarge and moveTo.
                    if (numDiscs % 2 == 0 && i != 2)
                    {
                        // Even count: left goes to middle (index 2), middle to right (index 3);
                        // right goes to left via the branch below.
                        index = i + 2;
                    }
                    else if (numDiscs % 2 == 0)
                    {
                        index = 1;
                    }
                    else if (i != 0)
                    {
                        // With an odd count, middle goes to left and right goes to middle; left
                        // goes to right below.
                        index = i;
                    }
                    else
                    {
                        index = 3;
                    }
                    
                    towers[index - 1].Push(towers[i].Pop());
                    // Calculate the position
                    Vector2 pos;
                    float height = defHeight;
                    // The disc is already pushed, so the loop starts at 1: a peg now holding 3
                    // discs gives -3.25 + 2*0.6485 = -1.953.
                    for (int j = 1; j < towers[index - 1].Count; j++)
                    {
                        height = height + increment;
                    }
                    
                    if (index == 3)
                    {
                        pos = new Vector2(5.82f, height);
                    }
                    else if (index == 2)
                    {
                        pos = new Vector2(0.0f, height);
                    }
                    else
                    {
                        pos = new Vector2(-5.82f, height);
                    }
                    
                    theDiscs[0].transform.position = pos;

                    return;
                }
            }
        }
    }

    private void moveLarge()
    {
        // Pegs are scanned left to right, and the first movable top disc other than 1 is moved, so
        // each call makes at most one move.
        for (int i = 0; i < 3; i++)
        {
            if (towers[i].Count != 0)
            {
                int index = moveTo(towers[i].Peek());
                // Get the tower the disc is being moved to, get the tower height
                if (index != -1 && towers[i].Peek() != 1)
                {
                    // Calculate the position
                    Vector2 pos;
                    float height = defHeight;
                    // The count is taken before the push, so the loop starts at 0: a target
                    // holding 2 discs gives -1.953.
                    for (int j = 0; j < towers[index].Count; j++)
                    {
                        height = height + increment;
                    }
                    if (index == 0)
                    {
                        pos = new Vector2(-5.82f, height);
                    }
                    else if (index == 1)
                    {
                        pos = new Vector2(0.0f, height);
                    }
                    else
                    {
                        pos = new Vector2(5.82f, height);
                    }
                    // Disc numbers map to theDiscs at number minus one. The push comes after, so
                    // the height above used the old count.
                    theDiscs[towers[i].Peek() - 1].transform.position = pos;
                    towers[index].Push(towers[i].Pop());
                    return;
                }
            }
        }
    }

    // First checks if the disc in question is on top of a tower
    // Then checks if it can be moved, then finds an index (0-2)
    private int moveTo(int disc)
    {
        // The disc's own peg never qualifies, since its top equals the disc. With tops 1, 4, 2 and
        // disc 2, this returns peg 1.
        bool found = false;
        for (int i = 0; i < 3; i++)
        {
            if (towers[i].Count != 0)
            {
                if (towers[i].Peek() == disc)
                {
                    found = true;
                }
            }
        }

        if (!found || disc == 0)
        {
            
            return -1;
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                if (towers[i].Count == 0)
                {
                        return i;
                }
                else if (disc < towers[i].Peek())
                {
                    return i;
                }
            }
            // No peg takes the disc, e.g. disc 4 with tops 1, 4, 2. moveLarge then skips this peg
            // and tries the next.
            return -1;
        }
    }
}

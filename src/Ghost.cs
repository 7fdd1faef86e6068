/*
 * A Star variant that fires once, when a block of its own type enters its trigger. It stops its
 * MoveablePlatform, triggers the "Active" animation, and after 0.8 s plays a sound and floats
 * upward for 2 s before deactivating. At the same 0.8 s mark it asks its parent LevelMap to Check.
 */
using System.Collections;
using UnityEngine;

public class Ghost : Star
{
    public override void Pop()
    {
        StartCoroutine(FlyUp());
        GetComponent<MoveablePlatform>().Stop();
        GetComponent<Animator>().SetTrigger("Active");
    }
    private IEnumerator FlyUp()
    {
        yield return new WaitForSeconds(0.8f);
        SoundManager.Instance.PlaySFX(SFX.ghost, 1f);
        Vector3 v = new Vector3(0, 0.034f);
        float timer = 2f;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            // The step is a fixed 0.034 per frame rather than scaled by time, so the distance
            // depends on frame rate. At 60 fps the 2 s gives about 120 steps, roughly 4 units.
            _transform.localPosition += v;
            yield return null;
        }
        Deactive();
    }
    public override void OnTriggerEnter2D(Collider2D collision)
    {
        // isActivated keeps later block contacts from firing Pop and the delayed Check a second
        // time.
        if (!isActivated && collision.CompareTag("Block"))
        {
            Block b = collision.GetComponent<Block>();
            if (b.type == type)
            {
                isActivated = true;
                Pop();
                Invoke("Check", 0.8f);
            }
        }
    }
    private void Check()
    {
        try
        {
            // Any exception here is caught and only logged, including the case where no parent
            // LevelMap exists and the result is null.
            _transform.GetComponentInParent<LevelMap>().Check();
        }
        catch
        {
            Debug.Log("GE%@$!$");
        }
    }

}

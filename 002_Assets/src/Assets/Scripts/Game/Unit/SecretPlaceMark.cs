/*
 * Controls a mark's GameSprite: Play stops it and makes it transparent, then the next Update makes
 * it opaque and calls Play(-1). Stop cancels a pending play and leaves it hidden, and Play does
 * nothing before Initialize.
 */
using UnityEngine;

public class SecretPlaceMark : MonoBehaviour {

    private float _fTime;
    private GameSprite _gs;
    private bool _bPending;

    public int id { get; private set; }

    void Update()
    {
        if (!_bPending)
            return;
        _fTime += Time.deltaTime;
        _bPending = false;
        _gs.color = new Color(1f, 1f, 1f, 1f );
        _gs.Play(-1);
    }

    public void Initialize(GameSprite gs, int id)
    {
        _gs = gs;
        this.id = id;
    }

    public void Play()
    {
        if (_gs == null)
            return;

        _fTime = 0.0f;
        _bPending = true;
        _gs.Stop();
        _gs.color = new Color(1f, 1f, 1f, 0f);
    }

    public void Stop()
    {
        _bPending = false;
        _gs.Stop();
        _gs.color = new Color(1f, 1f, 1f, 0f);
    }
}

using UnityEngine;

public class SecretPlaceMark : MonoBehaviour {

    private float _fTime;
    private GameSprite _gs;

    public int id { get; private set; }

    void Update()
    {
        _fTime += Time.deltaTime;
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
        _gs.Stop();
        _gs.color = new Color(1f, 1f, 1f, 0f);
    }

    public void Stop()
    {
        _gs.Stop();
        _gs.color = new Color(1f, 1f, 1f, 0f);
    }
}

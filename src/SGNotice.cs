using UnityEngine;

public class SGNotice : SingletonMonoBehaviour<SGNotice> {

    protected UILabel label;

    protected Vector3 dv;
    protected GoTweenChain chain;

    void Awake() {
        label = GetComponent<UILabel>();
    }

    void Start() {
        // dv is the resting position every pass slides back to.
        dv = transform.localPosition;
    }

    public void setNotice(string text) {
        label.text = text;

        if (chain != null)
            Go.removeTween(chain);
    }

    public void moveNotice(AbstractGoTween gt = null) {
        // Empty text ends the loop, since each pass re-enters here.
        if (label.text == string.Empty)
            return;

        if (chain != null) {
            Go.removeTween(chain);
        }
        
        var init_position = transform.localPosition;
        transform.SetLocalX(SingletonMonoBehaviour<UIRootScale>.Instance.manualWidth, false);
        
        chain = new GoTweenChain();
        var p1 = new GoTween(transform, 0.3f, Factory.GoC().localPosition(dv, false));

        init_position = dv;
        init_position.x -= 640.0f;

        // Completing p2 calls moveNotice again, so the banner loops until the chain is removed.
        var p2 = new GoTween(transform, 6.0f, Factory.GoC().localPosition(init_position,false).onComplete(moveNotice));

        chain.append(p1).appendDelay(1.0f).append(p2).play();
    }
}

/*
 * Scrolls a one-line notice in a UILabel as a repeating tween chain that places it at the manual
 * width, slides it to its resting position, pauses one second, then scrolls it left.
 */
using UnityEngine;

public class SGNotice : SingletonMonoBehaviour<SGNotice> {

    protected UILabel label;

    protected Vector3 rest_position;
    protected GoTweenChain chain;

    void Awake() {
        label = GetComponent<UILabel>();
    }

    void Start() {
        // The resting position every pass slides back to.
        rest_position = transform.localPosition;
    }

    public void setNotice(string text) {
        label.text = text;

        // Any running pass stops here, and moveNotice must be called again to show the new text.
        if (chain != null)
            Go.removeTween(chain);
    }

    public void moveNotice(AbstractGoTween gt = null) {
        // Empty text ends the loop, because no new chain is built.
        if (label.text == string.Empty)
            return;

        if (chain != null) {
            Go.removeTween(chain);
        }
        
        var end_position = transform.localPosition;
        // The label jumps to an x equal to UIRootScale's manualWidth before each slide-in.
        transform.SetLocalX(SingletonMonoBehaviour<UIRootScale>.Instance.manualWidth, false);
        
        chain = new GoTweenChain();
        var slide_in = new GoTween(transform, 0.3f, Factory.GoC().localPosition(rest_position, false));

        end_position = rest_position;
        // A resting x of 0 gives an end x of -640.
        end_position.x -= 640.0f;

        // Completing scroll_out calls moveNotice again, so the banner loops until the chain is removed.
        var scroll_out = new GoTween(transform, 6.0f, Factory.GoC().localPosition(end_position,false).onComplete(moveNotice));

        chain.append(slide_in).appendDelay(1.0f).append(scroll_out).play();
    }
}

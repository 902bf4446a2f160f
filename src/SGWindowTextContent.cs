/*
 * Text window content whose title, body and align properties read and write the labels directly.
 * Awake adds a scroll bar panel at depth 101 and sets the body label to 102, one above it.
 */
using UnityEngine;

public class SGWindowTextContent : SGWindowContent {
        public GameObject ScrollBar;

        public UILabel title_label;
        public UILabel body_label;
        public UISprite body_bg;

        public GameObject bar;

        public string title {
                get{ return title_label.text; }
                set{ title_label.text = value; }
        }

        public string body {
                get{ return body_label.text; }
                set{ body_label.text = value; }
        }

        public NGUIText.Alignment align {
                get{ return body_label.alignment; }
                set{ body_label.alignment = value; }
        }

	private string _title;
	private string _body;

        void Awake(){
		bar = Factory.Instance.createGameObject(ScrollBar,transform.gameObject);
		UIPanel p = bar.GetComponent<UIPanel>();
		p.depth = 101;
		body_label.depth = 102;
        }

        // Use this for initialization
        void Start() {
		
        }

	/// <summary>
	/// Shrinks the background by 40 and 90 from the window size; for w 300 the background is 260
	/// wide and the label width is (300-60)*2 = 480.
	/// </summary>
	public override void SetRect(int w,int h){
		body_bg.SetDimensions(w - 40,h - 90);
		body_label.width = (w - 60)*2;
		bar.transform.SetLocalXY(124,-75);
		body_label.transform.SetLocalY(-4);
	}
}

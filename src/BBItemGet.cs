/*
 * Shows a reward as an item thumbnail with an "xN" count label, keeps itself hidden until its
 * entrance, and builds fade tweens for its entrance and exit. SetDropItem must run before
 * Admission or Leave, because both fade the thumbnail and label objects it creates. When the
 * entrance chain starts, its init handler schedules a type-specific effect animation half a second
 * later.
 */
using UnityEngine;

public class BBItemGet : MonoBehaviour
{
	public GameObject thumbitem;				// 添付物サムネイル
	public GameObject getLabel;					// 付与数表示ラベル

	private ThumbItem item;						// 添付物サムネイル
	private UILabel label;						// 付与数表示ラベル
	private int item_type;						// 添付物のタイプ

	void Awake()
	{
		// UIを下準備
		gameObject.SetActive( false );
	}

	public void SetDropItem( int item_type, string item_id, int item_count )
	{
		// 添付物を生成
		this.item_type = item_type;
		// Each call creates new thumbnail and label children, so repeated calls add objects and
		// keep only the latest references.
		item = SingletonMonoBehaviour<Factory>.Instance.createGameObject( thumbitem, gameObject, null ).GetComponent<ThumbItem>();
		label = SingletonMonoBehaviour<Factory>.Instance.createGameObject( getLabel, gameObject, null ).GetComponent<UILabel>();
		label.text = "x" + item_count;
		item.SetItem( item_type, item_id, item_count );
		item.SetDepth( 256 );
		// One above the thumbnail's depth of 256, so the count draws on top of it.
		label.depth = 257;
		// 位置調整
		this.label.transform.SetLocalXY(0f, -40f);
		this.item.transform.SetLocalXY(-30f, -40f);
		this.item.transform.SetLocalScaleXY(0.8f, 0.8f);
		this.label.transform.SetLocalScaleXY(0.5f, 0.5f);
	}

	public void SetText( string text )
	{
		transform.FindLabel( "Score" ).text = text;
	}

	public void HideText()
	{
		transform.FindGo( "Score" ).SetActive( false );
	}

	// 獲得演出
	public GoTweenChain Admission()
	{
		// 表示する
		gameObject.SetActive( true );

		// 演出
		GameObject label = transform.FindGo( "Label" );
		GoTweenChain chain = Factory.GoChain();
		chain.setOnInitHandler( InitAnimation );
		chain.append( Factory.GoFlow(
			SGTweener.FadeInX( label, 0.2f, 0.0f ),
			SGTweener.FadeInX( item.gameObject, 0.2f, 0.0f ),
			SGTweener.FadeInX( this.label.gameObject, 0.2f, 0.0f )
		) );
		// After the 0.2 s fades, the chain holds for another 0.5 s before it completes.
		chain.appendDelay( 0.5f );
		return chain;
	}

	// 退場演出
	public GoTweenFlow Leave()
	{
		// This local shadows the component's gameObject and holds the "Label" child.
		GameObject gameObject = transform.FindGo("Label");
		return Factory.GoFlow(
			SGTweener.FadeOutX(gameObject, 0.2f, 0f),
			SGTweener.FadeOutX(this.item.gameObject, 0.2f, 0f),
			SGTweener.FadeOutX(this.label.gameObject, 0.2f, 0f)
		);
	}
		
	private void InitAnimation( AbstractGoTween gt )
	{
		// エフェクト表示
		gameObject.SetActive( true );
		// The effect starts 0.5 s after the chain initialises, by which point the 0.2 s fades have
		// finished.
		Invoke( "StartEffect", 0.5f );
	}
		
	/// <summary>
	/// Only coin and premium types trigger an animation, and any other type leaves the Effect child
	/// untouched.
	/// </summary>
	private void StartEffect()
	{
		// エフェクト表示
		if(this.item_type == Config.ITEM_TYPE_COIN)
		{
			transform.Find<SSObject>( "Effect" ).ChangeAnime( "DecorationPopCoin_start_ssa", 1 );
		}
		else if(this.item_type == Config.ITEM_TYPE_PREMIUM)
		{
			transform.Find<SSObject>( "Effect" ).ChangeAnime( "DecorationPopDaimond_start_ssa", 1 );
		}
	}
}

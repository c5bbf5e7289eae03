using UnityEngine;

/// <summary>
/// ダイアログ管理クラス
/// </summary>
public class DialogManager : Singleton<DialogManager>
{
    /// <summary>
    /// ポーズダイアログ
    /// </summary>
    public PauseDialogViewController          PauseDialog;

    /// <summary>
    /// アイテム購入ダイアログ
    /// </summary>
    public ItemBuyDialogViewController        ItemBuyDialog;
    
    /// <summary>
    /// アイテム購入ダイアログ（ディスクリプション）
    /// </summary>
    public ItemBuyDescriptionDialogViewController    ItemBuyDescriptionDialog;
    
    /// <summary>
    /// リザルトダイアログ
    /// </summary>
    public ContinueDialogViewController       ContinueDialog;
    
    /// <summary>
    /// 動画再生クラス
    /// </summary>
    public ShowAdDialogViewController         ConfirmShowAdDialog;
    
    /// <summary>
    /// メッセージダイアログ
    /// </summary>
    public MessageDialogViewController        MessageDialogViewController;
    
    /// <summary>
    /// ステージ選択ダイアログ
    /// </summary>
    public StageSelectDialogViewController    StageSelectDialog;
    
    /// <summary>
    /// 言語設定ダイアログ
    /// </summary>
    public ChangeLanguageDialogViewController ChangeLanguageDialog;

    /// <summary>
    /// クレジット管理クラス
    /// </summary>
    public CreditDialogViewController CreditDialog;
    
    /// <summary>
    /// ログインボーナスボックスダイアログ
    /// </summary>
    public LoginBonusBoxDialogViewController LoginBonusBoxDialog;
    
    /// <summary>
    /// フリージュエルボーナスボックスダイアログ
    /// </summary>
    public FreeJewelBonusBoxDialogViewController FreeJewelBoxDialog;
    
    /// <summary>
    /// 実績達成ボーナスボックスダイアログ
    /// </summary>
    public AchievementBonusBoxDialogViewController AchievementBonusBoxDialog;
    
    /// <summary>
    /// ヘルプダイアログ
    /// </summary>
    public HelpDialogViewController HelpDialogViewController;
    
    /// <summary>
    /// レビューダイアログ
    /// </summary>
    public ReviewDialogViewController ReviewDialogViewController;
    
    /// <summary>
    /// TIPSダイアログ
    /// </summary>
    public TipDialogViewController TipDialog;

    /// <summary>
    /// デバッグダイアログ
    /// </summary>
    public DebugDialogViewController DebugDialog;
}

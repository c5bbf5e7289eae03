/*
 * Holds scene references to a fixed set of view controllers, so other code reaches them through
 * Singleton<ViewControllerManager>.Instance; TutorialManager uses MapViewController,
 * GimicSelectViewController and FastForwardViewController this way.
 */
using UnityEngine;

/// <summary>
/// As public fields of a MonoBehaviour, these references are serialized by Unity and set on the
/// scene object; nothing here assigns them, so one left unset stays null.
/// </summary>
public class ViewControllerManager : Singleton<ViewControllerManager>
{
  public TopButtonViewController         TopButtonViewController;
  public TopJewelVeiwController          TopJewelVeiwController;
  public TopBonusBoxViewController       TopBonusBoxViewController;
  public TopBackGroundViewController     TopBackGroundViewController;
  public TopOptionViewController         TopOptionViewController;
  public TopPlayerRecordViewController   TopPlayerRecordViewController;
  public TopRankViewController           TopRankViewController;
  public TopHighScoreViewController      TopHighScoreViewController;
  public MapViewController               MapViewController;
  public MapGimicViewController          MapGimicViewController;
  public MapGimicBeatViewController      MapGimicBeatViewController;
  public MapCursorViewController         MapCursorViewController;
  public MapBackGroundViewController     MapBackGroundViewController;
  public NpcViewController               NpcViewController;
  public GameEffectViewController        GameEffectViewController;
  public GameStartViewController         GameStartViewController;
  public GameOverViewController          GameOverViewController;
  public ScoreViewController             ScoreViewController;
  public LifeViewController              LifeViewController;
  public StageWaveViewController         StageWaveViewController;
  /// <summary>
  /// Read by TutorialManager to find slot positions and to enable one slot and touch input at a
  /// time.
  /// </summary>
  public GimicSelectViewController       GimicSelectViewController;
  public MissEffectViewController        MissEffectViewController;
  public ScoreEffectViewController       ScoreEffectViewController;
  public ComboViewController             ComboViewController;
  public GimicGetEffectViewController    GimicGetEffectViewController;
  public ResultViewController            ResultViewController;
  /// <summary>
  /// TutorialManager hides this during guided steps and shows it again afterwards.
  /// </summary>
  public FastForwardViewController       FastForwardViewController;
  public UseGimicDescriptionViewController UseGimicDescriptionViewController;
  public RecordingViewController RecordingViewController;
}

/*
 * Fills in and drives the end-of-match panel shown over the board. Init picks a title and sound
 * from how the game ended and fills both players' names, pictures and score breakdowns. It leaves
 * the rating fields as placeholders. UpdateRanking later replaces those placeholders with old and
 * new rating points and a rank image for each player. The end button archives matchmade games,
 * returns to the main menu and then calls ExitGameClicked. ExitGameClicked uses the game id stored
 * by Init and the replay toggle state to decide whether the replay is dropped from the account.
 */
namespace Assets.Scripts.GameScreen {
	using I2.Loc;
	using System.Linq;
	using System.Collections.Generic;
	using System;
	using Object = UnityEngine.Object;
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;
	using ddNet.Logic.ABV;
	using Newtonsoft.Json;
	using Assets;
	using System.Threading;
	using ddNet.BaseLogic.Mechanics.ELO_Rating;
	using ddNet.BaseLogic.Mechanics;
	using ddNet.Logic.ABV.Model;
	using ddNet.BaseLogic.BaseModel;
	using ddNet.BaseLogic.ddNetMessaging.Signals;
	using Assets._GarvoVoLibs.Net;

	#pragma warning disable 0067, 0108, 0169, 0219, 0414, 0649
	/// <summary>
	/// Panel controller whose serialized references are all read by Init without null checks, so
	/// each one must be assigned in the inspector before the panel is used.
	/// </summary>
	public class EndGameScreenManager : zfMonoBehaviourSingleton<EndGameScreenManager> {

		#region Serialized Private Fields

		[SerializeField]
		private GameObject blocker;

		[SerializeField]
		private Text titleText;

		[SerializeField]
		private Text playerOneName;

		[SerializeField]
		private RawImage playerOneImage;

		[SerializeField]
		private Text playerOneTotalScore;

		[SerializeField]
		private Text playerOneSheeps;

		[SerializeField]
		private Text playerOneCows;

		[SerializeField]
		private Text playerOneHorses;

		[SerializeField]
		private Text playerOnePigs;

		[SerializeField]
		private Text playerOneBuildings;

		[SerializeField]
		private Text playerOneFarmFields;

		[SerializeField]
		private Text playerOneOldELO;

		[SerializeField]
		private Text playerOneNewELO;

		[SerializeField]
		private Text playerOneRank;

		[SerializeField]
		private Text playerOneOldELOLabel;

		[SerializeField]
		private Text playerOneNewELOLabel;

		[SerializeField]
		private Text playerOneRankLabel;

		[SerializeField]
		private Image playerOneVictoryImage;

		[SerializeField]
		private Image[] playerOneRankImages;

		[SerializeField]
		private Text playerTwoName;

		[SerializeField]
		private RawImage playerTwoImage;

		[SerializeField]
		private Text playerTwoTotalScore;

		[SerializeField]
		private Text playerTwoSheeps;

		[SerializeField]
		private Text playerTwoCows;

		[SerializeField]
		private Text playerTwoHorses;

		[SerializeField]
		private Text playerTwoPigs;

		[SerializeField]
		private Text playerTwoBuildings;

		[SerializeField]
		private Text playerTwoFarmFields;

		[SerializeField]
		private Text playerTwoOldELO;

		[SerializeField]
		private Text playerTwoNewELO;

		[SerializeField]
		private Text playerTwoRank;

		[SerializeField]
		private Text playerTwoOldELOLabel;

		[SerializeField]
		private Text playerTwoNewELOLabel;

		[SerializeField]
		private Text playerTwoRankLabel;

		[SerializeField]
		private Image playerTwoVictoryImage;

		[SerializeField]
		private Image[] playerTwoRankImages;

		[SerializeField]
		private Button endButton;

		[SerializeField]
		private GameObject Background;

		[SerializeField]
		private Button RateButton;

		[SerializeField]
		private Button ShowBoardButton;

		[SerializeField]
		private Button HideBoardButton;

		[SerializeField]
		private Toggle ReplayToggle;

		#endregion

		/// <summary>
		/// Set by Init and read later by ExitGameClicked, so the replay removal targets the game
		/// this panel last showed.
		/// </summary>
		private Guid gameid;

		#region Public and static

		/// <summary>
		/// regularwin false means a timeout, and surrender is then ignored. The score details and
		/// the two float scores must be in player-one, player-two order, matching PlayerOneID and
		/// PlayerTwoID and not winner and loser.
		/// </summary>
		public void Init( ABVScoreDetail playeroneScoreDetail, ABVScoreDetail playertwoScoreDetail, float playeronescore, float playertwoscore, Guid winnerid, bool regularwin, bool surrender ) {
			MainGameScreenManager._.MenuClicked( true );
			// Enables the blocker over the board; ShowBoardClicked and HideBoardClicked toggle it
			// later.
			blocker.SetActive( true );
			// Hides every rank image so one left over from an earlier game cannot stay visible;
			// UpdateRanking enables exactly one per player.
			foreach ( var rankImage in playerOneRankImages ) {
				rankImage.gameObject.SetActive( false );
			}
			foreach ( var rankImage in playerTwoRankImages ) {
				rankImage.gameObject.SetActive( false );
			}
			Background.gameObject.SetActive( true );
			// Once RateUsClicked has stored ShowRate as 1, the rate button stays hidden in every
			// later game.
			RateButton.gameObject.SetActive( PlayerPrefs.GetInt( "ShowRate", 0 ) != 1 );
			ShowBoardButton.gameObject.SetActive( true );
			HideBoardButton.gameObject.SetActive( false );
			ShowBoardButton.interactable = true;
			GetComponent<zfUGUITweener>().StartTransition( "Enter" );
			GameData<Game, Player, Statistics> game = GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData();
			// The replay toggle appears only for LOCALRANDOM and RANDOM games and always starts
			// off. ExitGameClicked acts only when the toggle is visible and still off.
			ReplayToggle.gameObject.SetActive( game.Data.MetaGameInfos.GameType == GameType.LOCALRANDOM || game.Data.MetaGameInfos.GameType == GameType.RANDOM );
			ReplayToggle.isOn = false;
			gameid = game.Data.Id;
			if ( regularwin ) {
				Player winner = game.Data.Players[ winnerid ];
				// Takes the first player whose Id differs from the winner's; in a two-player game
				// that is the opponent. First throws if no such player exists.
				Player loser = game.Data.Players.Values.First( player => player.Id != winnerid );
				float winnerscore = winner.Score;
				if ( !surrender ) {
					// A local game with no AI players always plays the win sound and uses the
					// title without a loser name.
					if ( game.IsLocal && game.AiPlayers.Count == 0 ) {
						SoundManager.Instance.Play( "Win" );
						titleText.text = string.Format( ScriptLocalization.Get( "Game Over Local" ), winner.Name, winnerscore );
					} else {
						// When a local player won, the win sound plays. Otherwise a game with
						// exactly two AI players gets the neutral title and win sound, and any
						// other game plays the loss sound.
						if ( game.LocalPlayers.Contains( winnerid ) ) {
							SoundManager.Instance.Play( "Win" );
							titleText.text = string.Format( ScriptLocalization.Get( "Game Over" ), winner.Name, winnerscore, loser.Name );
						} else {
							if ( game.AiPlayers.Count != 2 ) { //If both players are AI when is like nobody wins
								SoundManager.Instance.Play( "Loose" );
								titleText.text = string.Format( ScriptLocalization.Get( "Game Over" ), winner.Name, winnerscore, loser.Name );
							} else {
								SoundManager.Instance.Play( "Win" );
								titleText.text = string.Format( ScriptLocalization.Get( "Game Over Local" ), winner.Name, winnerscore );
							}
						}


						// Rating fields are hidden only on this non-local path, until
						// UpdateRanking shows them again. The local-no-AI, surrender and timeout
						// paths leave them in whatever state they already had.
						playerOneNewELO.gameObject.SetActive( false );
						playerOneNewELOLabel.gameObject.SetActive( false );
						playerOneOldELO.gameObject.SetActive( false );
						playerOneOldELOLabel.gameObject.SetActive( false );
						playerOneRank.gameObject.SetActive( false );
						playerOneRankLabel.gameObject.SetActive( false );
						playerTwoNewELO.gameObject.SetActive( false );
						playerTwoNewELOLabel.gameObject.SetActive( false );
						playerTwoOldELO.gameObject.SetActive( false );
						playerTwoOldELOLabel.gameObject.SetActive( false );
						playerTwoRank.gameObject.SetActive( false );
						playerTwoRankLabel.gameObject.SetActive( false );
						if ( game.Data.MetaGameInfos.GameType == GameType.RANDOM ) {
							titleText.text += ScriptLocalization.Get( "Waiting for Ranking" );
						}
					}
				} else {
					// On surrender the sound follows the local side's result, while the title
					// names only the loser.
					if ( !game.LocalPlayers.Contains( winnerid ) ) {
						SoundManager.Instance.Play( "Loose" );
					} else {
						SoundManager.Instance.Play( "Win" );
					}
					titleText.text = string.Format( ScriptLocalization.Get( "Game Over Surrender" ), loser.Name );
				}
			} else {
				// A timeout plays no sound and names only the winner.
				Player winner = game.Data.Players[ winnerid ];
				titleText.text = string.Format( ScriptLocalization.Get( "Game Over Timeout" ), winner.Name );
			}
			Player player1 = game.Data.Players[ game.Data.PlayerOneID ];
			Player player2 = game.Data.Players[ game.Data.PlayerTwoID ];
			playerOneName.text = player1.Name;
			// The picture loads asynchronously, and the Done callback assigns the texture whenever
			// it arrives, possibly after the rest of the panel is filled.
			ProfileManagerBase.GetProfileImage( player1.ImageUrl ).Done( d => {
				playerOneImage.texture = d;
			} );
			// F1 keeps one decimal, so 8.26 shows as 8.3.
			playerOneTotalScore.text = playeronescore.ToString( "F1" );
			playerOneBuildings.text = playeroneScoreDetail.BuildingScore.ToString();
			playerOneFarmFields.text = playeroneScoreDetail.FarmFieldsFullScore.ToString();
			// Each animal line is the count followed by a rich-text coloured bonus. For example,
			// count 6 with bonus 3 gives 6 then a green " +3", and bonus 0 gives 6 then a red "
			// 0". A negative bonus carries its own minus sign, so no plus is added. Every
			// AnimalType used here must be a key in both dictionaries.
			if ( playeroneScoreDetail.AnimalBonusScores[ AnimalType.Sheep ] > 0 ) {
				playerOneSheeps.text = playeroneScoreDetail.AnimalCountScores[ AnimalType.Sheep ] + "<color=#008000ff> +" + playeroneScoreDetail.AnimalBonusScores[ AnimalType.Sheep ] + "</color>";
			} else {
				playerOneSheeps.text = playeroneScoreDetail.AnimalCountScores[ AnimalType.Sheep ] + "<color=#ff0000ff> " + playeroneScoreDetail.AnimalBonusScores[ AnimalType.Sheep ] + "</color>";
			}
			if ( playeroneScoreDetail.AnimalBonusScores[ AnimalType.Pig ] > 0 ) {
				playerOnePigs.text = playeroneScoreDetail.AnimalCountScores[ AnimalType.Pig ] + "<color=#008000ff> +" + playeroneScoreDetail.AnimalBonusScores[ AnimalType.Pig ] + "</color>";
			} else {
				playerOnePigs.text = playeroneScoreDetail.AnimalCountScores[ AnimalType.Pig ] + "<color=#ff0000ff> " + playeroneScoreDetail.AnimalBonusScores[ AnimalType.Pig ] + "</color>";
			}
			if ( playeroneScoreDetail.AnimalBonusScores[ AnimalType.Cow ] > 0 ) {
				playerOneCows.text = playeroneScoreDetail.AnimalCountScores[ AnimalType.Cow ] + "<color=#008000ff> +" + playeroneScoreDetail.AnimalBonusScores[ AnimalType.Cow ] + "</color>";
			} else {
				playerOneCows.text = playeroneScoreDetail.AnimalCountScores[ AnimalType.Cow ] + "<color=#ff0000ff> " + playeroneScoreDetail.AnimalBonusScores[ AnimalType.Cow ] + "</color>";
			}
			if ( playeroneScoreDetail.AnimalBonusScores[ AnimalType.Horse ] > 0 ) {
				playerOneHorses.text = playeroneScoreDetail.AnimalCountScores[ AnimalType.Horse ] + "<color=#008000ff> +" + playeroneScoreDetail.AnimalBonusScores[ AnimalType.Horse ] + "</color>";
			} else {
				playerOneHorses.text = playeroneScoreDetail.AnimalCountScores[ AnimalType.Horse ] + "<color=#ff0000ff> " + playeroneScoreDetail.AnimalBonusScores[ AnimalType.Horse ] + "</color>";
			}

			// Player two's lines are built exactly like player one's.
			playerTwoName.text = player2.Name;
			ProfileManagerBase.GetProfileImage( player2.ImageUrl ).Done( d => {
				playerTwoImage.texture = d;
			} );
			playerTwoTotalScore.text = playertwoscore.ToString( "F1" );
			playerTwoBuildings.text = playertwoScoreDetail.BuildingScore.ToString();
			playerTwoFarmFields.text = playertwoScoreDetail.FarmFieldsFullScore.ToString();
			if ( playertwoScoreDetail.AnimalBonusScores[ AnimalType.Sheep ] > 0 ) {
				playerTwoSheeps.text = playertwoScoreDetail.AnimalCountScores[ AnimalType.Sheep ] + "<color=#008000ff> +" + playertwoScoreDetail.AnimalBonusScores[ AnimalType.Sheep ] + "</color>";
			} else {
				playerTwoSheeps.text = playertwoScoreDetail.AnimalCountScores[ AnimalType.Sheep ] + "<color=#ff0000ff> " + playertwoScoreDetail.AnimalBonusScores[ AnimalType.Sheep ] + "</color>";
			}
			if ( playertwoScoreDetail.AnimalBonusScores[ AnimalType.Pig ] > 0 ) {
				playerTwoPigs.text = playertwoScoreDetail.AnimalCountScores[ AnimalType.Pig ] + "<color=#008000ff> +" + playertwoScoreDetail.AnimalBonusScores[ AnimalType.Pig ] + "</color>";
			} else {
				playerTwoPigs.text = playertwoScoreDetail.AnimalCountScores[ AnimalType.Pig ] + "<color=#ff0000ff> " + playertwoScoreDetail.AnimalBonusScores[ AnimalType.Pig ] + "</color>";
			}
			if ( playertwoScoreDetail.AnimalBonusScores[ AnimalType.Cow ] > 0 ) {
				playerTwoCows.text = playertwoScoreDetail.AnimalCountScores[ AnimalType.Cow ] + "<color=#008000ff> +" + playertwoScoreDetail.AnimalBonusScores[ AnimalType.Cow ] + "</color>";
			} else {
				playerTwoCows.text = playertwoScoreDetail.AnimalCountScores[ AnimalType.Cow ] + "<color=#ff0000ff> " + playertwoScoreDetail.AnimalBonusScores[ AnimalType.Cow ] + "</color>";
			}
			if ( playertwoScoreDetail.AnimalBonusScores[ AnimalType.Horse ] > 0 ) {
				playerTwoHorses.text = playertwoScoreDetail.AnimalCountScores[ AnimalType.Horse ] + "<color=#008000ff> +" + playertwoScoreDetail.AnimalBonusScores[ AnimalType.Horse ] + "</color>";
			} else {
				playerTwoHorses.text = playertwoScoreDetail.AnimalCountScores[ AnimalType.Horse ] + "<color=#ff0000ff> " + playertwoScoreDetail.AnimalBonusScores[ AnimalType.Horse ] + "</color>";
			}


			playerOneRankLabel.gameObject.SetActive( true );
			playerTwoRankLabel.gameObject.SetActive( true );

			// Ranked RANDOM games show a waiting text that UpdateRanking overwrites. Every other
			// type, LOCALRANDOM included, is labelled not ranked in all six rating fields.
			if ( game.Data.MetaGameInfos.GameType != GameType.RANDOM ) {
				playerTwoRank.text = playerTwoNewELO.text = playerTwoOldELO.text = playerOneRank.text = playerOneNewELO.text = playerOneOldELO.text = ScriptLocalization.Get( "Not ranked game" );
			} else {
				playerTwoRank.text = playerTwoNewELO.text = playerTwoOldELO.text = playerOneRank.text = playerOneNewELO.text = playerOneOldELO.text = ScriptLocalization.Get( "Waiting" );
			}

			// Any winnerid other than PlayerOneID, including a timeout winner, gives the victory
			// image to player two.
			if ( winnerid == game.Data.PlayerOneID ) {
				playerOneVictoryImage.gameObject.SetActive( true );
				playerTwoVictoryImage.gameObject.SetActive( false );
			} else {
				playerOneVictoryImage.gameObject.SetActive( false );
				playerTwoVictoryImage.gameObject.SetActive( true );
			}



			// Clearing first stops handlers from earlier Init calls piling up on the reused
			// button. The lambda captures this game's data, so archiving and removal from the
			// local game list target the game shown here.
			endButton.onClick.RemoveAllListeners();
			endButton.onClick.AddListener( () => {
				if ( game.Data.MetaGameInfos.GameType == GameType.RANDOM || game.Data.MetaGameInfos.GameType == GameType.LOCALRANDOM ) {
					MessageManager.GameHub.ArchiveGame( new GuidSignal( game.Data.Id ) );
					GameHolderBase<Game, Player, Statistics>.Instance.Games.Remove( game.Data.Id );
				}
				MainGameScreenManager.Instance.ToMainMenuClicked();
			} );
			// Added after the navigation handler, so ExitGameClicked runs after ToMainMenuClicked.
			// It reads activeSelf, the toggle's own flag, which a parent being deactivated does
			// not change.
			endButton.onClick.AddListener( ExitGameClicked );
		}

		/// <summary>
		/// Does nothing if no game is current. Otherwise it shows the rating values and labels and
		/// hides the rank text, because a rank image is shown in its place.
		/// </summary>
		public void UpdateRanking( List<ELOMatchResult> matchResults ) {
			if ( GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData() == null ) {
				return;
			}
			Game currentGame = GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data;
			playerOneNewELO.gameObject.SetActive( true );
			playerOneNewELOLabel.gameObject.SetActive( true );
			playerOneOldELO.gameObject.SetActive( true );
			playerOneOldELOLabel.gameObject.SetActive( true );
			playerOneRank.gameObject.SetActive( false );
			playerOneRankLabel.gameObject.SetActive( true );
			playerTwoNewELO.gameObject.SetActive( true );
			playerTwoNewELOLabel.gameObject.SetActive( true );
			playerTwoOldELO.gameObject.SetActive( true );
			playerTwoOldELOLabel.gameObject.SetActive( true );
			playerTwoRank.gameObject.SetActive( false );
			playerTwoRankLabel.gameObject.SetActive( true );
			Player player1 = currentGame.Players[ currentGame.PlayerOneID ];
			// A null list means the game was too short to be ranked; otherwise each player's entry
			// is found by matching AccountId with the player Id.
			if ( matchResults != null ) {
				playerOneRank.gameObject.SetActive( false );
				playerTwoRank.gameObject.SetActive( false );
				// If no entry matches a player's AccountId, FirstOrDefault yields the default value
				// and the reads below depend on what that default is.
				ELOMatchResult playeroneresult = matchResults.FirstOrDefault( result => result.AccountId == player1.Id );
				Player player2 = currentGame.Players[ currentGame.PlayerTwoID ];
				ELOMatchResult playertworesult = matchResults.FirstOrDefault( result => result.AccountId == player2.Id );
				playerOneOldELO.text = playeroneresult.RankingPointsOld.ToString();
				playerOneNewELO.text = playeroneresult.RankingPoints.ToString();
				// Everything from the fifth character of RankName on is parsed as an index into
				// the rank images. For example, a five-character name ending in 2 enables image 2.
				// A shorter name, non-digit text or an index beyond the array throws.
				int rankone = Convert.ToInt32( playeroneresult.RankName.Substring( 4 ) );
				playerOneRankImages[ rankone ].gameObject.SetActive( true );
				playerTwoOldELO.text = playertworesult.RankingPointsOld.ToString();
				playerTwoNewELO.text = playertworesult.RankingPoints.ToString();
				int ranktwo = Convert.ToInt32( playertworesult.RankName.Substring( 4 ) );
				playerTwoRankImages[ ranktwo ].gameObject.SetActive( true );
			} else {
				playerOneRank.gameObject.SetActive( true );
				playerTwoRank.gameObject.SetActive( true );
				playerOneOldELO.text = ScriptLocalization.Get( "unrankedbecausetooshort" );
				playerOneNewELO.text = ScriptLocalization.Get( "unrankedbecausetooshort" );
				playerOneRank.text = ScriptLocalization.Get( "unrankedbecausetooshort" );
				playerTwoOldELO.text = ScriptLocalization.Get( "unrankedbecausetooshort" );
				playerTwoNewELO.text = ScriptLocalization.Get( "unrankedbecausetooshort" );
				playerTwoRank.text = ScriptLocalization.Get( "unrankedbecausetooshort" );
			}

			// With automatic matchmaking the panel leaves at once through ToMainMenuClicked
			// directly. That path does not run the end button's listeners, so neither archiving
			// nor ExitGameClicked happens.
			if ( MenuManager.Instance.AutoMatchMake ) {
				MainGameScreenManager.Instance.ToMainMenuClicked();
			}
		}

		#endregion

		/// <summary>
		/// Storing ShowRate as 1 is what makes Init hide this button in later games.
		/// </summary>
		public void RateUsClicked() {
			UniRate.Instance.RateIfNetworkAvailable();
			PlayerPrefs.SetInt( "ShowRate", 1 );
			RateButton.gameObject.SetActive( false );
		}

		/// <summary>
		/// Hides the blocker and background to reveal the board and swaps the buttons so only the
		/// hide button is visible. HideBoardClicked restores the exact opposite state.
		/// </summary>
		public void ShowBoardClicked() {
			blocker.gameObject.SetActive( false );
			ShowBoardButton.gameObject.SetActive( false );
			Background.gameObject.SetActive( false );
			HideBoardButton.gameObject.SetActive( true );
		}

		public void HideBoardClicked() {
			blocker.gameObject.SetActive( true );
			HideBoardButton.gameObject.SetActive( false );
			Background.gameObject.SetActive( true );
			ShowBoardButton.gameObject.SetActive( true );
		}

		/// <summary>
		/// Removes the replay from the account unless the player turned the toggle on. An inactive
		/// toggle means the game type offers no replay, so nothing is sent.
		/// </summary>
		public void ExitGameClicked() {
			if ( ReplayToggle.gameObject.activeSelf && !ReplayToggle.isOn ) {
				Net.Social.RemoveReplayFromAccount( new RemoveReplayFromAccountSignal( "abv", gameid ) );
			}
		}
	}
}

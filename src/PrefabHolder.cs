/*
 * Holds the scene's references to prefabs and maps a key to the matching GameObject. The prefabs
 * cover buildings, their placement ghosts, their small and big HUD panels, resource and animal
 * vignettes, and two action buttons. None of the public GameObject fields is assigned in this
 * class, so their values come from Unity's serialized setup or from other code. Each getter takes
 * a BuildingType, RessourceType, AnimalType or string and runs one switch whose cases each return
 * a single field, without changing any state. The getters differ on an unknown key: the building,
 * HUD and big HUD getters log through _GarvoVoLibs.Db.LogError and return a fallback prefab, while
 * the vignette, ghost and action button getters throw System.Exception.
 */
using UnityEngine;
using ddNet.Logic.ABV.Model;
using _GarvoVoLibs;
/// <summary>
/// The base type is given PrefabHolder itself as its type argument. Every getter below only reads
/// fields and writes nothing, so calls can come in any order and repeat without changing later
/// results.
/// </summary>
public class PrefabHolder : zfMonoBehaviourSingleton<PrefabHolder>
{
	
	//Targets
	public GameObject BorderTarget;
	/// <summary>
	/// BorderTarget and AnimalAmount are read straight from their fields; no getter in this class
	/// returns either of them, so renaming them affects only code that names them directly.
	/// </summary>
	public GameObject AnimalAmount;
	//Gebäude Prefabs
	public GameObject Anlehnhaus;
	/// <summary>
	/// Each building field must hold the prefab for the BuildingType member of the same name, and
	/// GetBuilding is the only lookup here that returns them. Stall, Stallung and Wohnhuette are in
	/// this group. Wohnhuette has no ghost, HUD or big HUD field in the groups below, so it has a
	/// placed prefab but none of the panels.
	/// </summary>
	public GameObject Aufzuchtstation;
	public GameObject Baubetrieb;
	public GameObject Bauschreinerei;
	public GameObject Baustoffdepot;
	public GameObject Baustoffhalle;
	public GameObject Besamungsstation;
	public GameObject Biohof;
	public GameObject Blockhuette;
	public GameObject Eckhaus;
	public GameObject Ententeich;
	public GameObject Fachwerkhaus;
	public GameObject Futterlager;
	public GameObject Futterruebenfeld;
	public GameObject Futterstation;
	public GameObject Gasthaus;
	public GameObject Gemeinschaftshaus;
	public GameObject Gestuet;
	public GameObject GrosserAnbau;
	public GameObject Gutshof;
	public GameObject Handelshof;
	public GameObject Heimwerkstatt;
	public GameObject Heuschober;
	public GameObject Heustock;
	public GameObject Hofbrunnen;
	public GameObject Hofladen;
	public GameObject Hofzimmerei;
	public GameObject Holzhandlung;
	public GameObject Huettenausbau;
	public GameObject Hundezwinger;
	public GameObject Hutweidenhuette;
	public GameObject Kehlhof;
	public GameObject KleinerAnbau;
	public GameObject Knechthuette;
	public GameObject Kontor;
	public GameObject Kuhstall;
	public GameObject Lagerstaette;
	public GameObject Landhaus;
	public GameObject Landsitz;
	public GameObject Liegestallung;
	public GameObject Reiterhof;
	public GameObject Rentamt;
	public GameObject Rinderfarm;
	public GameObject Rinderhof;
	public GameObject Saegewerk;
	public GameObject Scheune;
	public GameObject Schilfhuette;
	public GameObject Schutzhuette;
	public GameObject Schweinestall;
	public GameObject Stall;
	public GameObject Stallung;
	public GameObject Steinhauerei;
	public GameObject Tennenmeisterei;
	public GameObject Tischlerei;
	public GameObject Viehmarkt;
	public GameObject Werkstaette;
	public GameObject Wildschweingehege;
	public GameObject Wohnhuette;
	public GameObject Wohnstallhaus;
	public GameObject Zaunmeisterei;
	public GameObject Zuchtstation;
	//Misc
	public GameObject FutterTrog;
	//Ghosts
	public GameObject FutterTrogGhost;
	
	//HUDs Normale
	public GameObject FuttertrogHUD;
	/// <summary>
	/// FuttertrogHUD and BorderHUD are read by field; FuttertrogHUD's name is also the string key
	/// GetGhost takes for the feeding trough ghost, even though the ghost field is spelled
	/// FutterTrogGhost.
	/// </summary>
	public GameObject BorderHUD;
	//Buildings HUDs Ghost
	public GameObject AnlehnhausGhost;
	/// <summary>
	/// Ghost fields are returned only by GetGhost, which looks them up by a HUD name string rather
	/// than by BuildingType; for example "KontorHUD" gives KontorGhost. Wohnhuette has no ghost
	/// field, so no key reaches one for it.
	/// </summary>
	public GameObject AufzuchtstationGhost;
	public GameObject BaubetriebGhost;
	public GameObject BauschreinereiGhost;
	public GameObject BaustoffdepotGhost;
	public GameObject BaustoffhalleGhost;
	public GameObject BesamungsstationGhost;
	public GameObject BiohofGhost;
	public GameObject BlockhuetteGhost;
	public GameObject EckhausGhost;
	public GameObject EntenteichGhost;
	public GameObject FachwerkhausGhost;
	public GameObject FutterlagerGhost;
	public GameObject FutterruebenfeldGhost;
	public GameObject FutterstationGhost;
	public GameObject GasthausGhost;
	public GameObject GemeinschaftshausGhost;
	public GameObject GestuetGhost;
	public GameObject GrosserAnbauGhost;
	public GameObject GutshofGhost;
	public GameObject HandelshofGhost;
	public GameObject HeimwerkstattGhost;
	public GameObject HeuschoberGhost;
	public GameObject HeustockGhost;
	public GameObject HofbrunnenGhost;
	public GameObject HofladenGhost;
	public GameObject HofzimmereiGhost;
	public GameObject HolzhandlungGhost;
	public GameObject HuettenausbauGhost;
	public GameObject HundezwingerGhost;
	public GameObject HutweidenhuetteGhost;
	public GameObject KehlhofGhost;
	public GameObject KleinerAnbauGhost;
	public GameObject KnechthuetteGhost;
	public GameObject KontorGhost;
	public GameObject KuhstallGhost;
	public GameObject LagerstaetteGhost;
	public GameObject LandhausGhost;
	public GameObject LandsitzGhost;
	public GameObject LiegestallungGhost;
	public GameObject ReiterhofGhost;
	public GameObject RentamtGhost;
	public GameObject RinderfarmGhost;
	public GameObject RinderhofGhost;
	public GameObject SaegewerkGhost;
	public GameObject ScheuneGhost;
	public GameObject SchilfhuetteGhost;
	public GameObject SchutzhuetteGhost;
	public GameObject SchweinestallGhost;
	public GameObject StallGhost;
	public GameObject StallungGhost;
	public GameObject SteinhauereiGhost;
	public GameObject TennenmeistereiGhost;
	public GameObject TischlereiGhost;
	public GameObject ViehmarktGhost;
	public GameObject WerkstaetteGhost;
	public GameObject WildschweingehegeGhost;
	public GameObject WohnstallhausGhost;
	public GameObject ZaunmeistereiGhost;
	public GameObject ZuchtstationGhost;
	//Buildings HUDs
	public GameObject AnlehnhausHUD;
	/// <summary>
	/// GetBuildingHUD returns these by BuildingType and falls back to LagerstaetteHUD. Their field
	/// names are exactly the strings GetGhost switches on. Renaming a field does not update those
	/// string literals, so a renamed HUD field and its GetGhost key have to be changed together by
	/// hand.
	/// </summary>
	public GameObject AufzuchtstationHUD;
	public GameObject BaubetriebHUD;
	public GameObject BauschreinereiHUD;
	public GameObject BaustoffdepotHUD;
	public GameObject BaustoffhalleHUD;
	public GameObject BesamungsstationHUD;
	public GameObject BiohofHUD;
	public GameObject BlockhuetteHUD;
	public GameObject EckhausHUD;
	public GameObject EntenteichHUD;
	public GameObject FachwerkhausHUD;
	public GameObject FutterlagerHUD;
	public GameObject FutterruebenfeldHUD;
	public GameObject FutterstationHUD;
	public GameObject GasthausHUD;
	public GameObject GemeinschaftshausHUD;
	public GameObject GestuetHUD;
	public GameObject GrosserAnbauHUD;
	public GameObject GutshofHUD;
	public GameObject HandelshofHUD;
	public GameObject HeimwerkstattHUD;
	public GameObject HeuschoberHUD;
	public GameObject HeustockHUD;
	public GameObject HofbrunnenHUD;
	public GameObject HofladenHUD;
	public GameObject HofzimmereiHUD;
	public GameObject HolzhandlungHUD;
	public GameObject HuettenausbauHUD;
	public GameObject HundezwingerHUD;
	public GameObject HutweidenhuetteHUD;
	public GameObject KehlhofHUD;
	public GameObject KleinerAnbauHUD;
	public GameObject KnechthuetteHUD;
	public GameObject KontorHUD;
	public GameObject KuhstallHUD;
	public GameObject LagerstaetteHUD;
	public GameObject LandhausHUD;
	public GameObject LandsitzHUD;
	public GameObject LiegestallungHUD;
	public GameObject ReiterhofHUD;
	public GameObject RentamtHUD;
	public GameObject RinderfarmHUD;
	public GameObject RinderhofHUD;
	public GameObject SaegewerkHUD;
	public GameObject ScheuneHUD;
	public GameObject SchilfhuetteHUD;
	public GameObject SchutzhuetteHUD;
	public GameObject SchweinestallHUD;
	public GameObject StallHUD;
	public GameObject StallungHUD;
	public GameObject SteinhauereiHUD;
	public GameObject TennenmeistereiHUD;
	public GameObject TischlereiHUD;
	public GameObject ViehmarktHUD;
	public GameObject WerkstaetteHUD;
	public GameObject WildschweingehegeHUD;
	public GameObject WohnstallhausHUD;
	public GameObject ZaunmeistereiHUD;
	public GameObject ZuchtstationHUD;
	//Buildings big HUDs
	public GameObject AnlehnhausBigHUD;
	/// <summary>
	/// Big HUD fields are returned by GetBuildingBigHUD. Stall, Stallung and Wohnhuette have no
	/// field in this group and no case in that getter, so those three types take its default path
	/// and get FachwerkhausBigHUD.
	/// </summary>
	public GameObject AufzuchtstationBigHUD;
	public GameObject BaubetriebBigHUD;
	public GameObject BauschreinereiBigHUD;
	public GameObject BaustoffdepotBigHUD;
	public GameObject BaustoffhalleBigHUD;
	public GameObject BesamungsstationBigHUD;
	public GameObject BiohofBigHUD;
	public GameObject BlockhuetteBigHUD;
	public GameObject EckhausBigHUD;
	public GameObject EntenteichBigHUD;
	public GameObject FachwerkhausBigHUD;
	public GameObject FutterlagerBigHUD;
	public GameObject FutterruebenfeldBigHUD;
	public GameObject FutterstationBigHUD;
	public GameObject GasthausBigHUD;
	public GameObject GemeinschaftshausBigHUD;
	public GameObject GestuetBigHUD;
	public GameObject GrosserAnbauBigHUD;
	public GameObject GutshofBigHUD;
	public GameObject HandelshofBigHUD;
	public GameObject HeimwerkstattBigHUD;
	public GameObject HeuschoberBigHUD;
	public GameObject HeustockBigHUD;
	public GameObject HofbrunnenBigHUD;
	public GameObject HofladenBigHUD;
	public GameObject HofzimmereiBigHUD;
	public GameObject HolzhandlungBigHUD;
	public GameObject HuettenausbauBigHUD;
	public GameObject HundezwingerBigHUD;
	public GameObject HutweidenhuetteBigHUD;
	public GameObject KehlhofBigHUD;
	public GameObject KleinerAnbauBigHUD;
	public GameObject KnechthuetteBigHUD;
	public GameObject KontorBigHUD;
	public GameObject KuhstallBigHUD;
	public GameObject LagerstaetteBigHUD;
	public GameObject LandhausBigHUD;
	public GameObject LandsitzBigHUD;
	public GameObject LiegestallungBigHUD;
	public GameObject ReiterhofBigHUD;
	public GameObject RentamtBigHUD;
	public GameObject RinderfarmBigHUD;
	public GameObject RinderhofBigHUD;
	public GameObject SaegewerkBigHUD;
	public GameObject ScheuneBigHUD;
	public GameObject SchilfhuetteBigHUD;
	public GameObject SchutzhuetteBigHUD;
	public GameObject SchweinestallBigHUD;
	public GameObject SteinhauereiBigHUD;
	public GameObject TennenmeistereiBigHUD;
	public GameObject TischlereiBigHUD;
	public GameObject ViehmarktBigHUD;
	public GameObject WerkstaetteBigHUD;
	public GameObject WildschweingehegeBigHUD;
	public GameObject WohnstallhausBigHUD;
	public GameObject ZaunmeistereiBigHUD;
	public GameObject ZuchtstationBigHUD;
	
	//VIGNETTEN
	//RESSOURCEN 
	public GameObject WoodVignette;
	/// <summary>
	/// The three resource vignettes are the only possible results of GetRessourceVignette, one per
	/// case.
	/// </summary>
	public GameObject ReedVignette;
	public GameObject StoneVignette;
	//TIERE 
	public GameObject CowVignette;
	/// <summary>
	/// CowVignette, SheepVignette, PigVignette and HorseVignette are the four results of
	/// GetAnimalVignette; an unset field is handed back as null with no check.
	/// </summary>
	public GameObject SheepVignette;
	public GameObject PigVignette;
	public GameObject HorseVignette;
	/// <summary>
	/// BorderVignette has no case in GetAnimalVignette or GetRessourceVignette, so it is reached
	/// only by reading this field.
	/// </summary>
	public GameObject BorderVignette;
	//Misc
	public GameObject StartPlayerVignette;
	//Action Buttons
	public GameObject KehlhofAction;
	/// <summary>
	/// The two action buttons are keyed in GetActionButton by the strings "Optional_Kehlhof" and
	/// "Optional_Bauschreinerei", not by BuildingType.
	/// </summary>
	public GameObject BauschreinereiAction;

	//------------------------------------
	//Resource getter
	//------------------------------------
	
	public GameObject GetRessourceVignette(RessourceType key) {
		
		// Every case returns at once, so there is no fall-through and case order does not matter.
		// Any RessourceType with no case, including an integer cast to the enum that names no
		// member, reaches the throw.
		switch (key) {
			case RessourceType.Wood:
				return WoodVignette;
			
			case RessourceType.Reed:
				return ReedVignette;

			case RessourceType.Stone:
				return StoneVignette;
			
			// There is no fallback prefab here: the exception ends the caller's work unless
			// something above catches it. The message uses the enum's ToString, which gives the
			// member name or, for a value with no name, its number.
			default:
				throw new System.Exception("Cant find vignette of type: " + key);

		}
		
	}
	
	//------------------------------------
	//Animal getter
	//------------------------------------
	
	public GameObject GetAnimalVignette(AnimalType key) {
		
		// Works like GetRessourceVignette: four animal types map to four vignette fields and
		// anything else throws. The returned field is not checked, so a vignette left unset in
		// setup comes back as null rather than raising an error here.
		switch (key) {

			case AnimalType.Cow:
				return CowVignette;

			case AnimalType.Sheep:
				return SheepVignette;
			
			case AnimalType.Pig:
				return PigVignette;
			
			case AnimalType.Horse:
				return HorseVignette;
			
			// The message has the same wording as in the resource getter, so only the key value in
			// it shows which getter failed.
			default:
				throw new System.Exception("Cant find vignette of type: " + key);

		}
		
	}

	//------------------------------------
	//BigHUD getter
	//------------------------------------
	
	public GameObject GetBuildingBigHUD(BuildingType buildingtype) {

		// Maps a BuildingType to its large HUD panel. Since each case returns its field, case
		// order has no effect, and adding a second case for a value already listed would not
		// compile.
		switch (buildingtype) {
			case BuildingType.Anlehnhaus:
			return AnlehnhausBigHUD;
				
			case BuildingType.Aufzuchtstation:
				return AufzuchtstationBigHUD;
					
			case BuildingType.Baubetrieb:
			return BaubetriebBigHUD;
					
			case BuildingType.Bauschreinerei:
			return BauschreinereiBigHUD;
					
			case BuildingType.Baustoffdepot:
			return BaustoffdepotBigHUD;
					
			case BuildingType.Baustoffhalle:
			return BaustoffhalleBigHUD;
					
			case BuildingType.Besamungsstation:
			return BesamungsstationBigHUD;
					
			case BuildingType.Biohof:
			return BiohofBigHUD;
					
			case BuildingType.Blockhuette:
			return BlockhuetteBigHUD;
					
			case BuildingType.Eckhaus:
			return EckhausBigHUD;
					
			case BuildingType.Ententeich:
			return EntenteichBigHUD;
					
			case BuildingType.Fachwerkhaus:
			return FachwerkhausBigHUD;
					
			case BuildingType.Futterlager:
			return FutterlagerBigHUD;
					
			case BuildingType.Futterruebenfeld:
			return FutterruebenfeldBigHUD;
					
			case BuildingType.Futterstation:
			return FutterstationBigHUD;
					
			case BuildingType.Gasthaus:
			return GasthausBigHUD;
					
			case BuildingType.Gemeinschaftshaus:
			return GemeinschaftshausBigHUD;
					
			case BuildingType.Gestuet:
			return GestuetBigHUD;
					
			case BuildingType.GrosserAnbau:
			return GrosserAnbauBigHUD;
					
			case BuildingType.Gutshof:
			return GutshofBigHUD;
					
			case BuildingType.Handelshof:
			return HandelshofBigHUD;
					
			case BuildingType.Heimwerkstatt:
			return HeimwerkstattBigHUD;
					
			case BuildingType.Heuschober:
			return HeuschoberBigHUD;
					
			case BuildingType.Heustock:
			return HeustockBigHUD;
					
			case BuildingType.Hofbrunnen:
			return HofbrunnenBigHUD;
					
			case BuildingType.Hofladen:
			return HofladenBigHUD;
					
			case BuildingType.Hofzimmerei:
			return HofzimmereiBigHUD;
					
			case BuildingType.Holzhandlung:
			return HolzhandlungBigHUD;
					
			case BuildingType.Huettenausbau:
			return HuettenausbauBigHUD;
					
			case BuildingType.Hundezwinger:
			return HundezwingerBigHUD;
					
			case BuildingType.Hutweidenhuette:
			return HutweidenhuetteBigHUD;
					
			case BuildingType.Kehlhof:
			return KehlhofBigHUD;
					
			case BuildingType.KleinerAnbau:
			return KleinerAnbauBigHUD;
					
			case BuildingType.Knechthuette:
			return KnechthuetteBigHUD;
					
			case BuildingType.Kontor:
			return KontorBigHUD;
					
			case BuildingType.Kuhstall:
			return KuhstallBigHUD;
					
			case BuildingType.Lagerstaette:
			return LagerstaetteBigHUD;
					
			case BuildingType.Landhaus:
			return LandhausBigHUD;
					
			case BuildingType.Landsitz:
			return LandsitzBigHUD;
					
			case BuildingType.Liegestallung:
			return LiegestallungBigHUD;
					
			case BuildingType.Reiterhof:
			return ReiterhofBigHUD;
					
			case BuildingType.Rentamt:
			return RentamtBigHUD;
					
			case BuildingType.Rinderfarm:
			return RinderfarmBigHUD;
					
			case BuildingType.Rinderhof:
			return RinderhofBigHUD;
					
			case BuildingType.Saegewerk:
			return SaegewerkBigHUD;
					
			case BuildingType.Scheune:
			return ScheuneBigHUD;
					
			case BuildingType.Schilfhuette:
			return SchilfhuetteBigHUD;
					
			case BuildingType.Schutzhuette:
			return SchutzhuetteBigHUD;
					
			case BuildingType.Schweinestall:
			return SchweinestallBigHUD;
					
			// Werkstaette is listed before Steinhauerei here and in GetBuildingHUD, out of
			// alphabetical order; because every case returns, moving it changes nothing.
			case BuildingType.Werkstaette:
			return WerkstaetteBigHUD;
					
			case BuildingType.Steinhauerei:
			return SteinhauereiBigHUD;
					
			case BuildingType.Tennenmeisterei:
			return TennenmeistereiBigHUD;
					
			case BuildingType.Tischlerei:
			return TischlereiBigHUD;
					
			case BuildingType.Viehmarkt:
			return ViehmarktBigHUD;
					
			// The enum member is spelled Wildschweinegehege while the field is Wildschweingehege.
			// Renaming either one breaks this mapping.
			case BuildingType.Wildschweinegehege:
			return WildschweingehegeBigHUD;
					
			case BuildingType.Wohnstallhaus:
			return WohnstallhausBigHUD;
					
			case BuildingType.Zaunmeisterei:
			return ZaunmeistereiBigHUD;
					
			case BuildingType.Zuchtstation:
			return ZuchtstationBigHUD;
			// Types with no case arrive here; BuildingType.Stall, for example, builds the message
			// "Buildingtype: Stall has no BigHud" through the enum's ToString before the fallback
			// is returned.
			default:
				_GarvoVoLibs.Db.LogError("Buildingtype: "+buildingtype + " has no BigHud", null);
				// Returning a real panel means the caller gets neither null nor an exception for
				// an unmapped type; the logged error is the only sign in this method that the type
				// was not found.
				return FachwerkhausBigHUD;
		}
		
	}

	//------------------------------------
	//Building getter
	//------------------------------------
	
	public GameObject GetBuilding(BuildingType buildingtype) {

		// Maps a building type to the prefab that is placed on the board. The enum value
		// Wildschweinegehege maps to the field Wildschweingehege; the two spellings differ, and
		// both must stay as they are.
		switch (buildingtype) {
			// Every BuildingType that any other switch in this class handles also has a case here,
			// including Stall, Stallung and Wohnhuette, which GetBuildingBigHUD lacks.
			case BuildingType.Anlehnhaus:
			return Anlehnhaus;
				
			case BuildingType.Aufzuchtstation:
				return Aufzuchtstation;
					
			case BuildingType.Baubetrieb:
			return Baubetrieb;
					
			case BuildingType.Bauschreinerei:
			return Bauschreinerei;
					
			case BuildingType.Baustoffdepot:
			return Baustoffdepot;
					
			case BuildingType.Baustoffhalle:
			return Baustoffhalle;
					
			case BuildingType.Besamungsstation:
			return Besamungsstation;
					
			case BuildingType.Biohof:
			return Biohof;
					
			case BuildingType.Blockhuette:
			return Blockhuette;
					
			case BuildingType.Eckhaus:
			return Eckhaus;
					
			case BuildingType.Ententeich:
			return Ententeich;
					
			case BuildingType.Fachwerkhaus:
			return Fachwerkhaus;
					
			case BuildingType.Futterlager:
			return Futterlager;
					
			case BuildingType.Futterruebenfeld:
			return Futterruebenfeld;
					
			case BuildingType.Futterstation:
			return Futterstation;
					
			case BuildingType.Gasthaus:
			return Gasthaus;
					
			case BuildingType.Gemeinschaftshaus:
			return Gemeinschaftshaus;
					
			case BuildingType.Gestuet:
			return Gestuet;
					
			case BuildingType.GrosserAnbau:
			return GrosserAnbau;
					
			case BuildingType.Gutshof:
			return Gutshof;
					
			case BuildingType.Handelshof:
			return Handelshof;
					
			case BuildingType.Heimwerkstatt:
			return Heimwerkstatt;
					
			case BuildingType.Heuschober:
			return Heuschober;
					
			case BuildingType.Heustock:
			return Heustock;
					
			case BuildingType.Hofbrunnen:
			return Hofbrunnen;

			case BuildingType.Hofladen:
			return Hofladen;
					
			case BuildingType.Hofzimmerei:
			return Hofzimmerei;
					
			case BuildingType.Holzhandlung:
			return Holzhandlung;
					
			case BuildingType.Huettenausbau:
			return Huettenausbau;
					
			case BuildingType.Hundezwinger:
			return Hundezwinger;
					
			case BuildingType.Hutweidenhuette:
			return Hutweidenhuette;
					
			case BuildingType.Kehlhof:
			return Kehlhof;
					
			case BuildingType.KleinerAnbau:
			return KleinerAnbau;
					
			case BuildingType.Knechthuette:
			return Knechthuette;
					
			case BuildingType.Kontor:
			return Kontor;
					
			case BuildingType.Kuhstall:
			return Kuhstall;
					
			case BuildingType.Lagerstaette:
			return Lagerstaette;
					
			case BuildingType.Landhaus:
			return Landhaus;
					
			case BuildingType.Landsitz:
			return Landsitz;
					
			case BuildingType.Liegestallung:
			return Liegestallung;
					
			case BuildingType.Reiterhof:
			return Reiterhof;
					
			case BuildingType.Rentamt:
			return Rentamt;
					
			case BuildingType.Rinderfarm:
			return Rinderfarm;
					
			case BuildingType.Rinderhof:
			return Rinderhof;
					
			case BuildingType.Saegewerk:
			return Saegewerk;
					
			case BuildingType.Scheune:
			return Scheune;
					
			case BuildingType.Schilfhuette:
			return Schilfhuette;
					
			case BuildingType.Schutzhuette:
			return Schutzhuette;
					
			case BuildingType.Schweinestall:
			return Schweinestall;
					
			// Stall and Stallung have prefab and HUD cases but no big HUD case, so for them
			// GetBuilding and GetBuildingHUD succeed while GetBuildingBigHUD logs and falls back.
			case BuildingType.Stall:
			return Stall;
					
			case BuildingType.Stallung:
			return Stallung;
					
			case BuildingType.Steinhauerei:
			return Steinhauerei;
					
			case BuildingType.Tennenmeisterei:
			return Tennenmeisterei;
					
			case BuildingType.Tischlerei:
			return Tischlerei;
					
			case BuildingType.Viehmarkt:
			return Viehmarkt;
					
			case BuildingType.Werkstaette:
			return Werkstaette;
					
			case BuildingType.Wildschweinegehege:
			return Wildschweingehege;
					
			// Wohnhuette is the only type with a case here and none in GetBuildingHUD or
			// GetBuildingBigHUD, so both of those fall back for it while this one returns its own
			// prefab.
			case BuildingType.Wohnhuette:
			return Wohnhuette;
					
			case BuildingType.Wohnstallhaus:
			return Wohnstallhaus;
					
			case BuildingType.Zaunmeisterei:
			return Zaunmeisterei;
					
			case BuildingType.Zuchtstation:
			return Zuchtstation;
			default:
				// An unmapped type is logged, and the Fachwerkhaus building is placed in its stead.
				// Callers get no null back from this path.
				_GarvoVoLibs.Db.LogError("Buildingtype: "+buildingtype + " has no prefab", null);
				return Fachwerkhaus;
		}
		
	}

	//------------------------------------
	//Building HUD getter
	//------------------------------------
	
	public GameObject GetBuildingHUD(BuildingType buildingType) {

		// Looks up the small HUD for a BuildingType. Like the other building getters it has no
		// throw of its own for an unknown type, and it returns the field as it is, so an unset
		// field yields null.
		switch (buildingType) {
			case BuildingType.Anlehnhaus:
			return AnlehnhausHUD;
				
			case BuildingType.Aufzuchtstation:
				return AufzuchtstationHUD;
					
			case BuildingType.Baubetrieb:
			return BaubetriebHUD;
					
			case BuildingType.Bauschreinerei:
			return BauschreinereiHUD;
					
			case BuildingType.Baustoffdepot:
			return BaustoffdepotHUD;
					
			case BuildingType.Baustoffhalle:
			return BaustoffhalleHUD;
					
			case BuildingType.Besamungsstation:
			return BesamungsstationHUD;
					
			case BuildingType.Biohof:
			return BiohofHUD;
					
			case BuildingType.Blockhuette:
			return BlockhuetteHUD;
					
			case BuildingType.Eckhaus:
			return EckhausHUD;
					
			case BuildingType.Ententeich:
			return EntenteichHUD;
					
			case BuildingType.Fachwerkhaus:
			return FachwerkhausHUD;
					
			case BuildingType.Futterlager:
			return FutterlagerHUD;
					
			case BuildingType.Futterruebenfeld:
			return FutterruebenfeldHUD;
					
			case BuildingType.Futterstation:
			return FutterstationHUD;
					
			case BuildingType.Gasthaus:
			return GasthausHUD;
					
			case BuildingType.Gemeinschaftshaus:
			return GemeinschaftshausHUD;
					
			case BuildingType.Gestuet:
			return GestuetHUD;
					
			case BuildingType.GrosserAnbau:
			return GrosserAnbauHUD;
					
			case BuildingType.Gutshof:
			return GutshofHUD;
					
			case BuildingType.Handelshof:
			return HandelshofHUD;
					
			case BuildingType.Heimwerkstatt:
			return HeimwerkstattHUD;
					
			case BuildingType.Heuschober:
			return HeuschoberHUD;
					
			case BuildingType.Heustock:
			return HeustockHUD;
					
			case BuildingType.Hofbrunnen:
			return HofbrunnenHUD;
					
			case BuildingType.Hofladen:
			return HofladenHUD;
					
			case BuildingType.Hofzimmerei:
			return HofzimmereiHUD;
					
			case BuildingType.Holzhandlung:
			return HolzhandlungHUD;
					
			case BuildingType.Huettenausbau:
			return HuettenausbauHUD;
					
			case BuildingType.Hundezwinger:
			return HundezwingerHUD;
					
			case BuildingType.Hutweidenhuette:
			return HutweidenhuetteHUD;
					
			case BuildingType.Kehlhof:
			return KehlhofHUD;
					
			case BuildingType.KleinerAnbau:
			return KleinerAnbauHUD;
					
			case BuildingType.Knechthuette:
			return KnechthuetteHUD;
					
			case BuildingType.Kontor:
			return KontorHUD;
					
			case BuildingType.Kuhstall:
			return KuhstallHUD;
					
			case BuildingType.Lagerstaette:
			return LagerstaetteHUD;
					
			case BuildingType.Landhaus:
			return LandhausHUD;
					
			case BuildingType.Landsitz:
			return LandsitzHUD;
					
			case BuildingType.Liegestallung:
			return LiegestallungHUD;
					
			case BuildingType.Reiterhof:
			return ReiterhofHUD;
					
			case BuildingType.Rentamt:
			return RentamtHUD;
					
			case BuildingType.Rinderfarm:
			return RinderfarmHUD;
					
			case BuildingType.Rinderhof:
			return RinderhofHUD;
					
			case BuildingType.Saegewerk:
			return SaegewerkHUD;
					
			case BuildingType.Scheune:
			return ScheuneHUD;
					
			case BuildingType.Schilfhuette:
			return SchilfhuetteHUD;
					
			case BuildingType.Schutzhuette:
			return SchutzhuetteHUD;
					
			case BuildingType.Schweinestall:
			return SchweinestallHUD;
					
			// Stall and Stallung are handled here but have no big HUD, so the same type can
			// succeed in this getter and hit the fallback in GetBuildingBigHUD.
			case BuildingType.Stall:
			return StallHUD;
					
			case BuildingType.Stallung:
			return StallungHUD;
					
			case BuildingType.Werkstaette:
			return WerkstaetteHUD;
					
			case BuildingType.Steinhauerei:
			return SteinhauereiHUD;
					
			case BuildingType.Tennenmeisterei:
			return TennenmeistereiHUD;
					
			case BuildingType.Tischlerei:
			return TischlereiHUD;
					
			case BuildingType.Viehmarkt:
			return ViehmarktHUD;
					
			// The HUD field also keeps the shorter spelling, and GetGhost's key
			// "WildschweingehegeHUD" follows that field name, not the enum member.
			case BuildingType.Wildschweinegehege:
			return WildschweingehegeHUD;
					
			case BuildingType.Wohnstallhaus:
			return WohnstallhausHUD;
					
			case BuildingType.Zaunmeisterei:
			return ZaunmeistereiHUD;
					
			case BuildingType.Zuchtstation:
			return ZuchtstationHUD;
			// The fallback differs from the other building getters: an unknown type gets
			// LagerstaetteHUD here, while GetBuilding and GetBuildingBigHUD fall back to their
			// Fachwerkhaus fields. Wohnhuette is one type that lands here, logging "Buildingtype:
			// Wohnhuette has no Prefab".
			default:
				_GarvoVoLibs.Db.LogError("Buildingtype: "+buildingType + " has no Prefab", null);
				return LagerstaetteHUD;
		}
		
	}
	
	//------------------------------------
	//Ghost getter
	//------------------------------------
	
	public GameObject GetGhost(string name) {

		// The key is a string equal to a HUD field name, so "TischlereiHUD" returns
		// TischlereiGhost. A C# string switch compares exactly and with case, so a name with any
		// other spelling or case, or null, matches no case and reaches the throw after the switch.
		switch (name) {
			case "AnlehnhausHUD":
			return AnlehnhausGhost;
				
			case "AufzuchtstationHUD":
				return AufzuchtstationGhost;
					
			case "BaubetriebHUD":
			return BaubetriebGhost;
					
			case "BauschreinereiHUD":
			return BauschreinereiGhost;
					
			case "BaustoffdepotHUD":
			return BaustoffdepotGhost;
					
			case "BaustoffhalleHUD":
			return BaustoffhalleGhost;
					
			case "BesamungsstationHUD":
			return BesamungsstationGhost;
					
			case "BiohofHUD":
			return BiohofGhost;
					
			case "BlockhuetteHUD":
			return BlockhuetteGhost;
					
			case "EckhausHUD":
			return EckhausGhost;
					
			case "EntenteichHUD":
			return EntenteichGhost;
					
			case "FachwerkhausHUD":
			return FachwerkhausGhost;
					
			case "FutterlagerHUD":
			return FutterlagerGhost;
					
			case "FutterruebenfeldHUD":
			return FutterruebenfeldGhost;
					
			case "FutterstationHUD":
			return FutterstationGhost;
					
			case "GasthausHUD":
			return GasthausGhost;
					
			case "GemeinschaftshausHUD":
			return GemeinschaftshausGhost;
					
			case "GestuetHUD":
			return GestuetGhost;
					
			case "GrosserAnbauHUD":
			return GrosserAnbauGhost;
					
			case "GutshofHUD":
			return GutshofGhost;
					
			case "HandelshofHUD":
			return HandelshofGhost;
					
			case "HeimwerkstattHUD":
			return HeimwerkstattGhost;
					
			case "HeuschoberHUD":
			return HeuschoberGhost;
					
			case "HeustockHUD":
			return HeustockGhost;
					
			case "HofbrunnenHUD":
			return HofbrunnenGhost;
					
			case "HofladenHUD":
			return HofladenGhost;
					
			case "HofzimmereiHUD":
			return HofzimmereiGhost;
					
			case "HolzhandlungHUD":
			return HolzhandlungGhost;
					
			case "HuettenausbauHUD":
			return HuettenausbauGhost;
					
			case "HundezwingerHUD":
			return HundezwingerGhost;
					
			case "HutweidenhuetteHUD":
			return HutweidenhuetteGhost;
					
			case "KehlhofHUD":
			return KehlhofGhost;
					
			case "KleinerAnbauHUD":
			return KleinerAnbauGhost;
					
			case "KnechthuetteHUD":
			return KnechthuetteGhost;
					
			case "KontorHUD":
			return KontorGhost;
					
			case "KuhstallHUD":
			return KuhstallGhost;
					
			case "LagerstaetteHUD":
			return LagerstaetteGhost;
					
			case "LandhausHUD":
			return LandhausGhost;
					
			case "LandsitzHUD":
			return LandsitzGhost;
					
			case "LiegestallungHUD":
			return LiegestallungGhost;
					
			case "ReiterhofHUD":
			return ReiterhofGhost;
					
			case "RentamtHUD":
			return RentamtGhost;
					
			case "RinderfarmHUD":
			return RinderfarmGhost;
					
			case "RinderhofHUD":
			return RinderhofGhost;
					
			case "SaegewerkHUD":
			return SaegewerkGhost;
					
			case "ScheuneHUD":
			return ScheuneGhost;
					
			case "SchilfhuetteHUD":
			return SchilfhuetteGhost;
					
			case "SchutzhuetteHUD":
			return SchutzhuetteGhost;
					
			case "SchweinestallHUD":
			return SchweinestallGhost;
					
			case "StallHUD":
			return StallGhost;
					
			case "StallungHUD":
			return StallungGhost;
					
			case "SteinhauereiHUD":
			return SteinhauereiGhost;
					
			case "TennenmeistereiHUD":
			return TennenmeistereiGhost;
					
			case "TischlereiHUD":
			return TischlereiGhost;
					
			case "ViehmarktHUD":
			return ViehmarktGhost;
					
			case "WerkstaetteHUD":
			return WerkstaetteGhost;
					
			// This key uses the field spelling Wildschweingehege, so a string made from the
			// BuildingType member name Wildschweinegehege plus "HUD" would not match and would
			// throw.
			case "WildschweingehegeHUD":
			return WildschweingehegeGhost;
					
			case "WohnstallhausHUD":
			return WohnstallhausGhost;
					
			case "ZaunmeistereiHUD":
			return ZaunmeistereiGhost;
					
			case "ZuchtstationHUD":
			return ZuchtstationGhost;
			// The feeding trough is the one entry that is not a building. Its key "FuttertrogHUD"
			// has a lower-case t, like the FuttertrogHUD field, while the ghost field is
			// FutterTrogGhost; "FutterTrogHUD" would not match.
			case "FuttertrogHUD":
				return FutterTrogGhost;
		}
		// Reached by every name that matched no case, since the switch has no default; unlike
		// GetBuildingHUD, this getter has no fallback ghost.
		throw new System.Exception("Ghost "+ name + " not found");
	}
	
	//------------------------------------
	//Actionbutton getter
	//------------------------------------
	
	public GameObject GetActionButton(string locaCode) {
		
		// Only two codes are known, and each maps to one action button field; "Optional_Kehlhof"
		// gives KehlhofAction and "Optional_Bauschreinerei" gives BauschreinereiAction.
		switch (locaCode) {
			case "Optional_Kehlhof":
				return KehlhofAction;
			case "Optional_Bauschreinerei":
				return BauschreinereiAction;
		}
		// Any other code, including one that differs only in letter case, throws with the code in
		// its message.
		throw new System.Exception("Actionbutton "+ locaCode + " not found");
	}
}

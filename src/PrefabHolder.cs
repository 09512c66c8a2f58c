using System.Collections.Generic;
using UnityEngine;
using ddNet.Logic.ABV.Model;
using _GarvoVoLibs;
/// <summary>
/// A singleton that holds scene references for every building prefab, preview ghost, small and
/// large HUD panel, token and action button. All of the fields are assigned in the Unity inspector.
/// The getters only look up those references and never instantiate or copy anything.
/// </summary>
public class PrefabHolder : zfMonoBehaviourSingleton<PrefabHolder>
{
	
	//Targets
	public GameObject BorderTarget;
	/// <summary>
	/// These targets have no getter here and are referenced directly through the singleton
	/// instance.
	/// </summary>
	public GameObject AnimalAmount;
	//Gebäude Prefabs
	public GameObject Anlehnhaus;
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
	/// Used directly by callers. No getter in this class returns it.
	/// </summary>
	public GameObject BorderHUD;
	//Buildings HUDs Ghost
	public GameObject AnlehnhausGhost;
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
	public GameObject ReedVignette;
	public GameObject StoneVignette;
	//TIERE 
	public GameObject CowVignette;
	public GameObject SheepVignette;
	public GameObject PigVignette;
	public GameObject HorseVignette;
	public GameObject BorderVignette;
	//Misc
	public GameObject StartPlayerVignette;
	//Action Buttons
	public GameObject KehlhofAction;
	public GameObject BauschreinereiAction;

	private static Dictionary<string, int> tt;

	//------------------------------------
	//Resource getter
	//------------------------------------
	
	public GameObject GetRessourceVignette(RessourceType key) {
		
		// Only these three resources have a token. Any other RessourceType value throws instead of
		// returning a fallback, so a new resource needs its own case and field.
		switch (key) {
			case RessourceType.WOOD:
				return WoodVignette;
			
			case RessourceType.REED:
				return ReedVignette;

			case RessourceType.STONE:
				return StoneVignette;
			
			default:
				// The exception message includes the enum value, so the failing type shows up in
				// the log.
				throw new System.Exception("Cant find vignette of type: " + key);

		}
		
	}
	
	//------------------------------------
	//Animal getter
	//------------------------------------
	
	public GameObject GetAnimalVignette(AnimalType key) {
		
		// Only these four animals have tokens. Any other AnimalType value throws. BorderVignette
		// is not reachable through this method.
		switch (key) {

			case AnimalType.COW:
				return CowVignette;

			case AnimalType.SHEEP:
				return SheepVignette;
			
			case AnimalType.PIG:
				return PigVignette;
			
			case AnimalType.HORSE:
				return HorseVignette;
			
			default:
				throw new System.Exception("Cant find vignette of type: " + key);

		}
		
	}

	//------------------------------------
	//BigHUD getter
	//------------------------------------
	
	public GameObject GetBuildingBigHUD(BuildingType buildingtype) {

		// Maps a building type to its large info panel. To add a building, add a case here, in
		// GetBuilding and in GetBuildingHUD, and add its HUD name to GetGhost. Each switch is
		// separate, and nothing checks that they stay in step.
		switch (buildingtype) {
			case BuildingType.ANLEHNHAUS:
			return AnlehnhausBigHUD;
				
			case BuildingType.AUFZUCHTSTATION:
				return AufzuchtstationBigHUD;
					
			case BuildingType.BAUBETRIEB:
			return BaubetriebBigHUD;
					
			case BuildingType.BAUSCHREINEREI:
			return BauschreinereiBigHUD;
					
			case BuildingType.BAUSTOFFDEPOT:
			return BaustoffdepotBigHUD;
					
			case BuildingType.BAUSTOFFHALLE:
			return BaustoffhalleBigHUD;
					
			case BuildingType.BESAMUNGSSTATION:
			return BesamungsstationBigHUD;
					
			case BuildingType.BIOHOF:
			return BiohofBigHUD;
					
			case BuildingType.BLOCKHUETTE:
			return BlockhuetteBigHUD;
					
			case BuildingType.ECKHAUS:
			return EckhausBigHUD;
					
			case BuildingType.ENTENTEICH:
			return EntenteichBigHUD;
					
			case BuildingType.FACHWERKHAUS:
			return FachwerkhausBigHUD;
					
			case BuildingType.FUTTERLAGER:
			return FutterlagerBigHUD;
					
			case BuildingType.FUTTERRUEBENFELD:
			return FutterruebenfeldBigHUD;
					
			case BuildingType.FUTTERSTATION:
			return FutterstationBigHUD;
					
			case BuildingType.GASTHAUS:
			return GasthausBigHUD;
					
			case BuildingType.GEMEINSCHAFTSHAUS:
			return GemeinschaftshausBigHUD;
					
			case BuildingType.GESTUET:
			return GestuetBigHUD;
					
			case BuildingType.GROSSERANBAU:
			return GrosserAnbauBigHUD;
					
			case BuildingType.GUTSHOF:
			return GutshofBigHUD;
					
			case BuildingType.HANDELSHOF:
			return HandelshofBigHUD;
					
			case BuildingType.HEIMWERKSTATT:
			return HeimwerkstattBigHUD;
					
			case BuildingType.HEUSCHOBER:
			return HeuschoberBigHUD;
					
			case BuildingType.HEUSTOCK:
			return HeustockBigHUD;
					
			case BuildingType.HOFBRUNNEN:
			return HofbrunnenBigHUD;
					
			case BuildingType.HOFLADEN:
			return HofladenBigHUD;
					
			case BuildingType.HOFZIMMEREI:
			return HofzimmereiBigHUD;
					
			case BuildingType.HOLZHANDLUNG:
			return HolzhandlungBigHUD;
					
			case BuildingType.HUETTENAUSBAU:
			return HuettenausbauBigHUD;
					
			case BuildingType.HUNDEZWINGER:
			return HundezwingerBigHUD;
					
			case BuildingType.HUTWEIDENHUETTE:
			return HutweidenhuetteBigHUD;
					
			case BuildingType.KEHLHOF:
			return KehlhofBigHUD;
					
			case BuildingType.KLEINERANBAU:
			return KleinerAnbauBigHUD;
					
			case BuildingType.KNECHTHUETTE:
			return KnechthuetteBigHUD;
					
			case BuildingType.KONTOR:
			return KontorBigHUD;
					
			case BuildingType.KUHSTALL:
			return KuhstallBigHUD;
					
			case BuildingType.LAGERSTAETTE:
			return LagerstaetteBigHUD;
					
			case BuildingType.LANDHAUS:
			return LandhausBigHUD;
					
			case BuildingType.LANDSITZ:
			return LandsitzBigHUD;
					
			case BuildingType.LIEGESTALLUNG:
			return LiegestallungBigHUD;
					
			case BuildingType.REITERHOF:
			return ReiterhofBigHUD;
					
			case BuildingType.RENTAMT:
			return RentamtBigHUD;
					
			case BuildingType.RINDERFARM:
			return RinderfarmBigHUD;
					
			case BuildingType.RINDERHOF:
			return RinderhofBigHUD;
					
			case BuildingType.SAEGEWERK:
			return SaegewerkBigHUD;
					
			case BuildingType.SCHEUNE:
			return ScheuneBigHUD;
					
			case BuildingType.SCHILFHUETTE:
			return SchilfhuetteBigHUD;
					
			case BuildingType.SCHUTZHUETTE:
			return SchutzhuetteBigHUD;
					
			case BuildingType.SCHWEINESTALL:
			return SchweinestallBigHUD;
					
			case BuildingType.WERKSTAETTE:
			return WerkstaetteBigHUD;
					
			case BuildingType.STEINHAUEREI:
			return SteinhauereiBigHUD;
					
			case BuildingType.TENNENMEISTEREI:
			return TennenmeistereiBigHUD;
					
			case BuildingType.TISCHLEREI:
			return TischlereiBigHUD;
					
			case BuildingType.VIEHMARKT:
			return ViehmarktBigHUD;
					
			// The enum member is spelled WILDSCHWEINEGEHEGE while the field is Wildschweingehege.
			// Renaming either one breaks this mapping.
			case BuildingType.WILDSCHWEINEGEHEGE:
			return WildschweingehegeBigHUD;
					
			case BuildingType.WOHNSTALLHAUS:
			return WohnstallhausBigHUD;
					
			case BuildingType.ZAUNMEISTEREI:
			return ZaunmeistereiBigHUD;
					
			case BuildingType.ZUCHTSTATION:
			return ZuchtstationBigHUD;
			default:
				// An unmapped type is logged rather than thrown, and the Fachwerkhaus large panel
				// is shown instead. This keeps the UI running when a new BuildingType value is
				// added before its panel exists.
				_GarvoVoLibs.Db.LogError("Buildingtype: "+buildingtype + " has no BigHud", null);
				return FachwerkhausBigHUD;
		}
		
	}

	//------------------------------------
	//Building getter
	//------------------------------------
	
	public GameObject GetBuilding(BuildingType buildingtype) {

		// Maps a building type to the prefab that is placed on the board. The enum value
		// WILDSCHWEINEGEHEGE maps to the field Wildschweingehege; the two spellings differ, and
		// both must stay as they are.
		switch (buildingtype) {
			case BuildingType.ANLEHNHAUS:
			return Anlehnhaus;
				
			case BuildingType.AUFZUCHTSTATION:
				return Aufzuchtstation;
					
			case BuildingType.BAUBETRIEB:
			return Baubetrieb;
					
			case BuildingType.BAUSCHREINEREI:
			return Bauschreinerei;
					
			case BuildingType.BAUSTOFFDEPOT:
			return Baustoffdepot;
					
			case BuildingType.BAUSTOFFHALLE:
			return Baustoffhalle;
					
			case BuildingType.BESAMUNGSSTATION:
			return Besamungsstation;
					
			case BuildingType.BIOHOF:
			return Biohof;
					
			case BuildingType.BLOCKHUETTE:
			return Blockhuette;
					
			case BuildingType.ECKHAUS:
			return Eckhaus;
					
			case BuildingType.ENTENTEICH:
			return Ententeich;
					
			case BuildingType.FACHWERKHAUS:
			return Fachwerkhaus;
					
			case BuildingType.FUTTERLAGER:
			return Futterlager;
					
			case BuildingType.FUTTERRUEBENFELD:
			return Futterruebenfeld;
					
			case BuildingType.FUTTERSTATION:
			return Futterstation;
					
			case BuildingType.GASTHAUS:
			return Gasthaus;
					
			case BuildingType.GEMEINSCHAFTSHAUS:
			return Gemeinschaftshaus;
					
			case BuildingType.GESTUET:
			return Gestuet;
					
			case BuildingType.GROSSERANBAU:
			return GrosserAnbau;
					
			case BuildingType.GUTSHOF:
			return Gutshof;
					
			case BuildingType.HANDELSHOF:
			return Handelshof;
					
			case BuildingType.HEIMWERKSTATT:
			return Heimwerkstatt;
					
			case BuildingType.HEUSCHOBER:
			return Heuschober;
					
			case BuildingType.HEUSTOCK:
			return Heustock;
					
			case BuildingType.HOFBRUNNEN:
			return Hofbrunnen;

			case BuildingType.HOFLADEN:
			return Hofladen;
					
			case BuildingType.HOFZIMMEREI:
			return Hofzimmerei;
					
			case BuildingType.HOLZHANDLUNG:
			return Holzhandlung;
					
			case BuildingType.HUETTENAUSBAU:
			return Huettenausbau;
					
			case BuildingType.HUNDEZWINGER:
			return Hundezwinger;
					
			case BuildingType.HUTWEIDENHUETTE:
			return Hutweidenhuette;
					
			case BuildingType.KEHLHOF:
			return Kehlhof;
					
			case BuildingType.KLEINERANBAU:
			return KleinerAnbau;
					
			case BuildingType.KNECHTHUETTE:
			return Knechthuette;
					
			case BuildingType.KONTOR:
			return Kontor;
					
			case BuildingType.KUHSTALL:
			return Kuhstall;
					
			case BuildingType.LAGERSTAETTE:
			return Lagerstaette;
					
			case BuildingType.LANDHAUS:
			return Landhaus;
					
			case BuildingType.LANDSITZ:
			return Landsitz;
					
			case BuildingType.LIEGESTALLUNG:
			return Liegestallung;
					
			case BuildingType.REITERHOF:
			return Reiterhof;
					
			case BuildingType.RENTAMT:
			return Rentamt;
					
			case BuildingType.RINDERFARM:
			return Rinderfarm;
					
			case BuildingType.RINDERHOF:
			return Rinderhof;
					
			case BuildingType.SAEGEWERK:
			return Saegewerk;
					
			case BuildingType.SCHEUNE:
			return Scheune;
					
			case BuildingType.SCHILFHUETTE:
			return Schilfhuette;
					
			case BuildingType.SCHUTZHUETTE:
			return Schutzhuette;
					
			case BuildingType.SCHWEINESTALL:
			return Schweinestall;
					
			case BuildingType.STALL:
			return Stall;
					
			case BuildingType.STALLUNG:
			return Stallung;
					
			case BuildingType.STEINHAUEREI:
			return Steinhauerei;
					
			case BuildingType.TENNENMEISTEREI:
			return Tennenmeisterei;
					
			case BuildingType.TISCHLEREI:
			return Tischlerei;
					
			case BuildingType.VIEHMARKT:
			return Viehmarkt;
					
			case BuildingType.WERKSTAETTE:
			return Werkstaette;
					
			case BuildingType.WILDSCHWEINEGEHEGE:
			return Wildschweingehege;
					
			case BuildingType.WOHNHUETTE:
			return Wohnhuette;
					
			case BuildingType.WOHNSTALLHAUS:
			return Wohnstallhaus;
					
			case BuildingType.ZAUNMEISTEREI:
			return Zaunmeisterei;
					
			case BuildingType.ZUCHTSTATION:
			return Zuchtstation;
			default:
				// An unmapped type is logged, and the object returned is the one named in this
				// statement. Callers get no null back from this path.
				_GarvoVoLibs.Db.LogError("Buildingtype: "+buildingtype + " has no prefab", null);
				return FachwerkhausBigHUD;
		}
		
	}

	//------------------------------------
	//Building HUD getter
	//------------------------------------
	
	public GameObject GetBuildingHUD(BuildingType buildingType) {

		// Maps a building type to its small info panel. Every case returns a field that is
		// assigned in the scene, so an unassigned field yields null without any log entry.
		switch (buildingType) {
			case BuildingType.ANLEHNHAUS:
			return AnlehnhausHUD;
				
			case BuildingType.AUFZUCHTSTATION:
				return AufzuchtstationHUD;
					
			case BuildingType.BAUBETRIEB:
			return BaubetriebHUD;
					
			case BuildingType.BAUSCHREINEREI:
			return BauschreinereiHUD;
					
			case BuildingType.BAUSTOFFDEPOT:
			return BaustoffdepotHUD;
					
			case BuildingType.BAUSTOFFHALLE:
			return BaustoffhalleHUD;
					
			case BuildingType.BESAMUNGSSTATION:
			return BesamungsstationHUD;
					
			case BuildingType.BIOHOF:
			return BiohofHUD;
					
			case BuildingType.BLOCKHUETTE:
			return BlockhuetteHUD;
					
			case BuildingType.ECKHAUS:
			return EckhausHUD;
					
			case BuildingType.ENTENTEICH:
			return EntenteichHUD;
					
			case BuildingType.FACHWERKHAUS:
			return FachwerkhausHUD;
					
			case BuildingType.FUTTERLAGER:
			return FutterlagerHUD;
					
			case BuildingType.FUTTERRUEBENFELD:
			return FutterruebenfeldHUD;
					
			case BuildingType.FUTTERSTATION:
			return FutterstationHUD;
					
			case BuildingType.GASTHAUS:
			return GasthausHUD;
					
			case BuildingType.GEMEINSCHAFTSHAUS:
			return GemeinschaftshausHUD;
					
			case BuildingType.GESTUET:
			return GestuetHUD;
					
			case BuildingType.GROSSERANBAU:
			return GrosserAnbauHUD;
					
			case BuildingType.GUTSHOF:
			return GutshofHUD;
					
			case BuildingType.HANDELSHOF:
			return HandelshofHUD;
					
			case BuildingType.HEIMWERKSTATT:
			return HeimwerkstattHUD;
					
			case BuildingType.HEUSCHOBER:
			return HeuschoberHUD;
					
			case BuildingType.HEUSTOCK:
			return HeustockHUD;
					
			case BuildingType.HOFBRUNNEN:
			return HofbrunnenHUD;
					
			case BuildingType.HOFLADEN:
			return HofladenHUD;
					
			case BuildingType.HOFZIMMEREI:
			return HofzimmereiHUD;
					
			case BuildingType.HOLZHANDLUNG:
			return HolzhandlungHUD;
					
			case BuildingType.HUETTENAUSBAU:
			return HuettenausbauHUD;
					
			case BuildingType.HUNDEZWINGER:
			return HundezwingerHUD;
					
			case BuildingType.HUTWEIDENHUETTE:
			return HutweidenhuetteHUD;
					
			case BuildingType.KEHLHOF:
			return KehlhofHUD;
					
			case BuildingType.KLEINERANBAU:
			return KleinerAnbauHUD;
					
			case BuildingType.KNECHTHUETTE:
			return KnechthuetteHUD;
					
			case BuildingType.KONTOR:
			return KontorHUD;
					
			case BuildingType.KUHSTALL:
			return KuhstallHUD;
					
			case BuildingType.LAGERSTAETTE:
			return LagerstaetteHUD;
					
			case BuildingType.LANDHAUS:
			return LandhausHUD;
					
			case BuildingType.LANDSITZ:
			return LandsitzHUD;
					
			case BuildingType.LIEGESTALLUNG:
			return LiegestallungHUD;
					
			case BuildingType.REITERHOF:
			return ReiterhofHUD;
					
			case BuildingType.RENTAMT:
			return RentamtHUD;
					
			case BuildingType.RINDERFARM:
			return RinderfarmHUD;
					
			case BuildingType.RINDERHOF:
			return RinderhofHUD;
					
			case BuildingType.SAEGEWERK:
			return SaegewerkHUD;
					
			case BuildingType.SCHEUNE:
			return ScheuneHUD;
					
			case BuildingType.SCHILFHUETTE:
			return SchilfhuetteHUD;
					
			case BuildingType.SCHUTZHUETTE:
			return SchutzhuetteHUD;
					
			case BuildingType.SCHWEINESTALL:
			return SchweinestallHUD;
					
			case BuildingType.STALL:
			return StallHUD;
					
			case BuildingType.STALLUNG:
			return StallungHUD;
					
			case BuildingType.WERKSTAETTE:
			return WerkstaetteHUD;
					
			case BuildingType.STEINHAUEREI:
			return SteinhauereiHUD;
					
			case BuildingType.TENNENMEISTEREI:
			return TennenmeistereiHUD;
					
			case BuildingType.TISCHLEREI:
			return TischlereiHUD;
					
			case BuildingType.VIEHMARKT:
			return ViehmarktHUD;
					
			case BuildingType.WILDSCHWEINEGEHEGE:
			return WildschweingehegeHUD;
					
			case BuildingType.WOHNSTALLHAUS:
			return WohnstallhausHUD;
					
			case BuildingType.ZAUNMEISTEREI:
			return ZaunmeistereiHUD;
					
			case BuildingType.ZUCHTSTATION:
			return ZuchtstationHUD;
			default:
				// An unmapped type is logged and the Lagerstaette panel is returned in its place.
				// Callers therefore always get an object back and never null, as long as that
				// field is assigned in the inspector.
				_GarvoVoLibs.Db.LogError("Buildingtype: "+buildingType + " has no Prefab", null);
				return LagerstaetteHUD;
		}
		
	}
	
	//------------------------------------
	//Ghost getter
	//------------------------------------
	
	public GameObject GetGhost(string name) {

		// The keys are HUD names, not ghost names: a caller passes the name of the panel the
		// player picked, such as "KehlhofHUD", and gets back the matching ghost. Matching is exact
		// and case-sensitive, so "kehlhofHUD" or a name with trailing spaces throws.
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
					
			case "WildschweingehegeHUD":
			return WildschweingehegeGhost;
					
			case "WohnstallhausHUD":
			return WohnstallhausGhost;
					
			case "ZaunmeistereiHUD":
			return ZaunmeistereiGhost;
					
			case "ZuchtstationHUD":
			return ZuchtstationGhost;
			// The feeding trough is the only non-building entry. Its key uses the lowercase "trog"
			// spelling of the FuttertrogHUD field, while the ghost field is spelled
			// FutterTrogGhost.
			case "FuttertrogHUD":
				return FutterTrogGhost;
		}
		// Any name not listed above ends up here, including null, since a switch on a null string
		// matches no case. Unlike the building getters, there is no fallback object.
		throw new System.Exception("Ghost "+ name + " not found");
	}
	
	//------------------------------------
	//Actionbutton getter
	//------------------------------------
	
	public GameObject GetActionButton(string locaCode) {
		
		// The keys are localisation codes, not building names. Only these two buildings have an
		// optional action button, and any other code throws below.
		switch (locaCode) {
			case "Optional_Kehlhof":
				return KehlhofAction;
			case "Optional_Bauschreinerei":
				return BauschreinereiAction;
		}
		// A null or unknown code reaches this throw because no case matches.
		throw new System.Exception("Actionbutton "+ locaCode + " not found");
	}
}

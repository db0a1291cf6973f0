/*
 * Declares serializable enumerations for data contracts: kinds of empty wagons, new document blank
 * families as combinable bit flags, act types and who promoted an item.
 */
using System;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice {
	/// <summary>
	/// Members carry no explicit values, so they number from BoxCar = 0 to ReEmpty = 21 in
	/// declaration order; inserting or reordering members shifts those numbers.
	/// </summary>
	[DataContract]
	public enum EmptyWagonType {
		[EnumMember]
		BoxCar,
		[EnumMember]
		GondolaCar,
		[EnumMember]
		HopperCementCar,
		[EnumMember]
		TimberTruck,
		[EnumMember]
		UDCZRPBoxCar,
		[EnumMember]
		UDCZRPConvertedCar,
		[EnumMember]
		SVRZModernizedCar,
		[EnumMember]
		SVRZHopperCementCar5,
		[EnumMember]
		SVRZHopperCornCar,
		[EnumMember]
		SVRZHopper5982Car5,
		[EnumMember]
		SVRZTankOilCar5,
		[EnumMember]
		SVRZ_DVRZ_PVZ_Car5,
		[EnumMember]
		SVRZHopperMineralCar,
		[EnumMember]
		UniversalCar,
		[EnumMember]
		InvGrainHopperCar,
		[EnumMember]
		ArmatureCar,
		[EnumMember]
		CTL_LIS_Car,
		[EnumMember]
		IronOrePelletCar,
		[EnumMember]
		OilNarrow,
		[EnumMember]
		CTL_HW_SND,
		[EnumMember]
		CTL_SND_MVZ_ZRV,
		[EnumMember]
		ReEmpty
	}

	/// <summary>
	/// Each member is a distinct bit, so families combine, e.g. Gu | Cim = 0x05.
	/// </summary>
	[DataContract]
	[Flags]
	public enum NewDocBlankFamily {
		[EnumMember] Gu = 0x01,
		[EnumMember] Smgs = 0x02,
		[EnumMember] Cim = 0x04,
		[EnumMember] CimSmgs = 0x08,
		[EnumMember] CimSmgs2019 = 0x10
	};
}

namespace LordaLia.WebOffice.Dom {
	[DataContract]
	public enum ActType {
		[EnumMember]
		General = 0,
		[EnumMember]
		Commercial = 1,
		[EnumMember]
		Gu23a = 4,
		[EnumMember]
		Disclosure = 5
	}

	[DataContract]
	public enum PromotedBy {
		[EnumMember]Carrier,
		[EnumMember]Sender
	}
}

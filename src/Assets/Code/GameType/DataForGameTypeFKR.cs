/*
 * Builds the in-app purchase list from the base list plus one entry per coin pack in the currency
 * module and a final fuel refill entry.
 */
using System.Collections;
using System.Collections.Generic;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;

namespace Assets.Code.GameType {
    public class DataForGameTypeFKR : DataForGameType {
        public CurrencyModule currencyModule;
        public IAP refillFuel;

        public override IEnumerable<UnvalidatedIAP> allIAPs() {
            var allIAPs = base.allIAPs();
            for (var i = 0; i < currencyModule.buyCoins.Count; i++) {
                var buyCoinIAP = currencyModule.buyCoins[i];
                // Ids are numbered from 1 and take DataForGameTypeAdvanced's name as their prefix,
                // so i = 2 gives "DataForGameTypeAdvanced.buyCoin3".
                allIAPs = allIAPs.Concat(new UnvalidatedIAP(
                    $"{nameof(DataForGameTypeAdvanced)}.buyCoin{i+1}", buyCoinIAP
                ));
            }
            // The refill is appended last with the id "DataForGameTypeFKR.refillFuel".
            return allIAPs.Concat(new UnvalidatedIAP($"{nameof(DataForGameTypeFKR)}.{nameof(refillFuel)}", refillFuel));
        }
    }
}

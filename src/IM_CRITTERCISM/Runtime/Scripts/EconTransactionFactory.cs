/*
 * Gives each new transaction a fresh GUID string as its ID.
 */
using UnityEngine;
using System;
using Zenject;

    public class EconTransactionFactory : IFactory<EconTransaction> 
    {
        public EconTransaction Create()
        {
            return new EconTransaction(Guid.NewGuid().ToString());
        }
    }

using SQLite;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading.Tasks;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Classe base para herança nos repositórios de acesso ao SQLite
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SOLRITRABaseRepository<T> where T : SOLRITRARecord, IDisposable, new()
    {
        /// <summary>
        /// Static and bound to the open generic type, so a single lock is shared by all
        /// repositories, whatever their T.
        /// </summary>
        protected static object locker = typeof(SOLRITRABaseRepository<>);
        protected SQLiteConnection conn;

        private SQLiteAsyncConnection _asyncConn;

        /// <summary>
        /// Creating the table on construction means any repository can be used on a fresh database;
        /// CreateTable leaves an existing table in place.
        /// </summary>
        public SOLRITRABaseRepository()
        {
            conn = RMSSQLiteService.GetConnection();
            conn.CreateTable<T>();
        }

        protected void doCreateChildTable<I>() where I : SOLRITRARecord
        {
            conn.CreateTable<I>();

        }
        /// <summary>
        /// The async connection is created on first use and then reused.
        /// </summary>
        protected SQLiteAsyncConnection asyncConn
        {
            get
            {
                if (_asyncConn == null)
                    _asyncConn = RMSSQLiteService.GetConnectionAsync();
                return _asyncConn;
            }
        }

        private string StatusMessage { get; set; }

        #region Virtual methods
        protected virtual void OnGetItem(T item)
        {
        }

        protected virtual void OnSaveItem(T item)
        {
        }

        protected virtual void OnDeleteItem(T item)
        {
        }

        /// <summary>
        /// Subclasses override this to reject items; Save skips an item that fails.
        /// </summary>
        protected virtual bool doValidateItem(T item)
        {
            return true;
        }
        #endregion

        #region C.R.U.D - Synchronous mode
        /// <summary>
        /// Grava o conteúdo de uma linha da tabela no SQLite
        /// </summary>
        /// <param name="item"></param>
        /// <returns>Resultado da execução - true para registro efetuado com sucesso - false para erro na gravação do registro.</returns>
        public virtual bool Save(T item)
        {
            // Save returns false when validation rejects the item and nothing is written.
            if (doValidateItem(item))
            {
                SOLRITRADebug.WriteLine($">>> {this.GetType().Name}.Save({item})");
                lock (locker)
                {
                    // The transaction makes the parent and child rows commit together or not at
                    // all.
                    conn.RunInTransaction(() =>
                    {
                        conn.InsertOrReplaceWithChildren(item);
                    });
                    // Runs after the commit while the lock is still held; any further writes in an
                    // override stay serialized.
                    OnSaveItem(item);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Grava uma lista de itens no banco de dados SQLite
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public virtual bool Save(List<T> items)
        {
            // Validates every item before writing, so a single invalid item stops the whole list
            // from being saved.
            foreach (T item in items)
            {
                SOLRITRADebug.WriteLine($">>> {this.GetType().Name}.Save({item})");
                if (!doValidateItem(item))
                    return false;
            }

            lock (locker)
            {
                // This write is not wrapped in RunInTransaction, unlike the single-item save.
                conn.InsertOrReplaceAllWithChildren(items);

                foreach (T item in items)
                    OnSaveItem(item);
            }
            return true;
        }

        /// <summary>
        /// Retorna o Id do registro existente na base de dados com base na expressão de filtro
        /// </summary>
        /// <param name="filterExpression"></param>
        /// <returns>Valor do id retornado do banco - caso não existam registros de acordo com o filtro aplicado retorna 0</returns>
        public int GetItemId(Expression<Func<T, bool>> filterExpression) => GetItemId<T>(filterExpression);    
        /// <summary>
        /// Retorna o Id do registro existente na base de dados com base na expressão de filtro
        /// </summary>
        /// <param name="filterExpression"></param>
        /// <returns>Valor do id retornado do banco - caso não existam registros de acordo com o filtro aplicado retorna 0</returns>
        public int GetItemId<P>(Expression<Func<P, bool>> filterExpression) where P : SOLRITRARecord, new()
        {            
            // Errors are rethrown with a localized message. The original exception type and stack
            // trace are not kept.
            try
            {
                lock (locker)
                {                    
                    var result = conn.Find(filterExpression);
                    if (result != null)
                        return result.Id;
                    return 0;
                }
            }
            catch (Exception E)
            {
                StatusMessage = string.Format(Resx.LibResource.MessageErroObterId, Environment.NewLine, E.Message);
                throw new Exception(StatusMessage);
            }
        }

        /// <summary>
        /// Retorna um item com base no id informado - caso não seja encontrado o id é retornado um valor nulo
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public P GetItem<P>(int id) where P : SOLRITRARecord, new()
        {
            lock (locker)
            {
                // Loads children recursively; returns null when no row has this id.
                return conn.FindWithChildren<P>(id,true);
            }
        }

        /// <summary>
        /// Retorna um item com base no id informado - caso não seja encontrado o id é retornado um valor nulo
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public T GetItem(int id) => GetItem<T>(id);  
        
        #region GetAll
        public List<T> GetAll() => GetItems(null);

        public List<T> GetItems(Expression<Func<T, bool>> filterExpression)
        {
            lock (locker)
            {
                // A null filter loads every row. Children are loaded one level deep only, unlike
                // GetItem.
                var result = conn.GetAllWithChildren<T>(filterExpression,false);

                if (result != null)
                    foreach(var item in result)                    
                        OnGetItem(item);                    
                    
                // Never returns null; callers get an empty list when there are no rows.
                return result ?? new List<T>();
            }
        }
        #endregion
        /// <summary>
        /// Excluir um item da base de dados
        /// </summary>
        /// <param name="item"></param>
        /// <returns>true para item excluído - false para erro ao tentar excluir o item</returns>
        public bool DeleteItem(T item)
        {
            SOLRITRADebug.WriteLine($">>> {this.GetType().Name}.DeleteItem({item})");
            return DeleteItem(item.Id);
        }

        /// <summary>
        /// Excluir um item da base de dados
        /// </summary>
        /// <param name="id"></param>
        /// <returns>true para item excluído - false para erro ao tentar excluir o item</returns>
        public bool DeleteItem(int id)
        {
            SOLRITRADebug.WriteLine($">>> {this.GetType().Name}.DeleteItem(id = {id})");
        try
            {
                lock (locker)
                {
                    // When the id does not exist, result is null and the delete call below throws,
                    // which is reported through the localized exception.
                    var result = GetItem<T>(id);
                    // The hook runs before the row is deleted, so an override can still read
                    // related data.
                    OnDeleteItem(result);
                    conn.Delete(result);
                    return true;
                }
            }
            catch (Exception E)
            {
                StatusMessage = string.Format(Resx.LibResource.MessageErroExcluirItem, Environment.NewLine, E.Message);
                throw new Exception(StatusMessage);
            }
        }

        /// <summary>
        /// Executar código sql não previsto na extensão SQLIte - Insert, delete, update, trunc, alter, etc
        /// </summary>
        /// <param name="pSqlCommand">Texto do comando - colocar "?" onde serão mapeados os parametros</param>
        /// <param name="pParams">Lista de parâmetros para substituição - Null caso não seja necessário</param>
        /// <returns>True para execução bem sucedida - false para erro na execução</returns>
        public bool ExecSqlCommand(string pSqlCommand, object[] pParams)
        {
        // Errors are swallowed and show up only as false. This runs without the lock.
        bool result = true;
            if (pParams == null)
                pParams=new object[0];
        try
            {
                conn.CreateCommand(pSqlCommand, pParams)
                    .ExecuteNonQuery();
            }
            catch
            {
                result = false;
            }
            return result;
        }    

        /// <summary>
        /// Remove todos os registros da tabela
        /// </summary>
        /// <returns></returns>
        public bool ClearTable()
        {
            SOLRITRADebug.WriteLine($">>> {this.GetType().Name}.ClearTable()");
            try
            {
                // Loads every row so the delete hook runs for each one before the bulk delete.
                // This runs without the lock.
                foreach(var item in conn.Table<T>().ToList())
                    OnDeleteItem(item);
                conn.DeleteAll<T>();
                return true;
            }
            catch (Exception E)
            {
                StatusMessage = string.Format(Resx.LibResource.MessageErroLimparTabela, Environment.NewLine, E.Message);
                throw new Exception(StatusMessage);
            }
        }

        /// <summary>
        /// Verifica se existe o registro na tabela
        /// </summary>
        /// <param name="filterExpression"></param>
        /// <returns>True - o registro com base na expressão informada existe - false - registro não existe</returns>
        public bool Exists(Expression<Func<T, bool>> filterExpression)
        {
            try
            {
                lock (locker)
                {
                    return conn.Table<T>()
                               .Where(filterExpression)
                               .Count() > 0;
                }
            }
            catch (Exception E)
            {
                StatusMessage = string.Format(Resx.LibResource.MessageErroVerificarExistenciaItem, Environment.NewLine, E.Message);
                throw new Exception(StatusMessage);
            } 
        }
        #endregion
        #region Transactions

        /// <summary>
        /// These transaction calls take no lock, and the connection is shared with other code that
        /// does.
        /// </summary>
        public void BeginTransaction()
        {
            SOLRITRADebug.WriteLine($">>> {this.GetType().Name}.BeginTransaction()");
            conn.BeginTransaction();
        }

        public void Commit()
        {
            SOLRITRADebug.WriteLine($">>> {this.GetType().Name}.Commit()");
            conn.Commit();
        }

        public void Rollback()
        {
            SOLRITRADebug.WriteLine($">>> {this.GetType().Name}.Rollback()");
            conn.Rollback();
        }
        #endregion

        /// <summary>
        /// Closes the shared connection, which affects every repository obtained through the
        /// service.
        /// </summary>
        protected void Dispose()
        {
            conn.Dispose();
        }

        #region C.R.U.D - Async mode
        public async Task<List<T>> GetAllAsync() => await GetItemsAsync(null);

        public async Task<List<T>> GetItemsAsync(Expression<Func<T, bool>> filterExpression)
        {
            List<T> result = new List<T>();

            var table = this.asyncConn.Table<T>();

            // The count check costs an extra query; the hook runs only when rows exist.
            if (await table.CountAsync() > 0)
            {
                if (filterExpression != null)
                    result = await table.Where(filterExpression).ToListAsync();
                else
                    result = await table.ToListAsync();

                foreach (var item in result)
                    OnGetItem(item);
            }
            return result;
        }
        #endregion

        #region Methods extended to debug
        /// <summary>
        /// Debug dump of all rows, one JSON line per row prefixed with its type name.
        /// </summary>
        public string GetListObjectsSerialized()
        {
            SOLRITRADebug.WriteLine($">>> {this.GetType().Name}.GetListObjectsSerialized()");
            StringBuilder result = new StringBuilder();
            foreach (var item in GetAll())
            {
                result.AppendLine($"{item.GetType()}:" + item.SerializeObject());
                SOLRITRADebug.WriteLine(item.SerializeObject());
            }
            return result.ToString();
        }
        #endregion
    }
}
